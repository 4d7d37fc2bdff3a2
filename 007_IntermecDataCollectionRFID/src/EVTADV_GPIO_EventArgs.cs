using System;

namespace Intermec.DataCollection.RFID
{
	public class EVTADV_GPIO_EventArgs : System.EventArgs
	{
		///<summary>The “name” or opcode of the trigger assigned to this GPIO</summary>
		public byte[] TriggerName;

		/// <summary>
		/// Text form of TriggerName, passed in separately and not derived from the bytes here.
		/// </summary>
		public string TriggerNameString;
		
		///<summary>The gpio value state.</summary>
		public int GPIOstate;

		internal EVTADV_GPIO_EventArgs(byte[] triggername, string triggernamestring ,int gpiostate)
		{
			this.TriggerName = triggername;
			this.TriggerNameString = triggernamestring;
			this.GPIOstate = gpiostate;
		}
		
	}
}
