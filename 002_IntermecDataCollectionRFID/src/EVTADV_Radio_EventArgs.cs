namespace Intermec.DataCollection.RFID{


	/// <summary> This class represents the Event arguments for the EVENT_RADIO (Radio Transmit Status) event.
	///</summary>
	public class EVTADV_Radio_EventArgs:System.EventArgs
	{
		#region Properties
		private int _RadioDutyCycleTimeleft;
		public int RadioDutyCycleTimeleft
		{
			get
			{
				return _RadioDutyCycleTimeleft;
			}
		}
		#endregion
		
		#region Constructors

		internal EVTADV_Radio_EventArgs(System.String EventData) 
		{
			// Expects exactly three space-separated words, with the time left in the third. Any
			// other shape, or a third word that is not a number, leaves the value at 0.
			System.String[] EventFragments = EventData.Split(' ');
			if(EventFragments.Length == 3)
			{
				try
				{
					_RadioDutyCycleTimeleft = System.Convert.ToInt32(EventFragments[2]);
				}
				catch
				{
				}
			}
		}
		#endregion
	}
}
