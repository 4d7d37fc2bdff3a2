namespace Intermec.DataCollection.RFID
{
	
	//------------------------------------------------------------------------------
	// <summary> 
	//	This class provides analogous functionality to the BasicReaderEvent class.
	//	That is, a copy of previous raw data must be maintained until the user
	//	is done with accessing this object.
	//	
	// </summary>
	//
	//------------------------------------------------------------------------------
	public class EVT_GPIO_EventArgs:System.EventArgs
	{
		public byte[] TriggerName;
		public System.String TriggerNameString;
		public int GPIOstate;
		
		/// <summary>
		/// The name bytes are copied, so this object stays valid after the reader reuses its raw
		/// buffer.
		/// </summary>
		internal EVT_GPIO_EventArgs(byte[] triggername, int triggerlen, int gpioState)
		{
			TriggerName = new byte[triggerlen];
			
			System.Array.Copy(triggername, 0, TriggerName, 0, triggerlen);
			// The state is stored as passed; no range is checked here.
			GPIOstate = gpioState;
			TriggerNameString = SupportClass.ToString(TriggerName);
		}
	}
}
