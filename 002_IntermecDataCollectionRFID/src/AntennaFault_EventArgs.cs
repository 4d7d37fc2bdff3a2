namespace Intermec.DataCollection.RFID
{
	/// <summary> This class represents the Event arguments for the EVENT_ANTENNA_FAULT (Antenna Check) event.
	///</summary>
	public class AntennaFault_EventArgs:System.EventArgs
	{
		// ID of antenna with indicated fault
		private int m_iAntennaID;

		/// <summary> Constructor to set AntennaID property based on the event data.</summary>
		internal AntennaFault_EventArgs(System.String EventData)
		{
			try
			{
                // Only FormatException is caught. Null input (ArgumentNullException) or
                // out-of-range numbers (OverflowException) still reach the caller.
                m_iAntennaID = System.Int32.Parse(EventData);
			}
			catch(System.FormatException)
			{
				// Always assume Antenna fault is on the primary port with AntennaCheckPortSemantics = 0
				// Otherwise we would have gotten an EVENT_ANTENNA_CHECKPOINT event (not this one).
				m_iAntennaID = 0;
			}
		}

		/// <summary> ID of antenna that failed antenna check.
		/// For legacy AntennaCheckPortSemantics 0, this value is always zero.
		/// For AntennaCheckPortSemantics 1 and 2, the range of values returned is [0-3].
		///</summary>
		public int AntennaID
		{
			get
			{
				return m_iAntennaID;
			}
		}
	}
}
