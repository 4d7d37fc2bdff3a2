using System;

namespace Intermec.DataCollection.RFID
{
	/// <summary>
	/// Summary description for EVT_GPIO_EventArgs.
	/// </summary>
	public class EVT_GPIO_EventArgs : EventArgs 
	{
		private String _TriggerNameString;
		private int _GPIOstate;

		public byte[] TriggerName
		{
			get
			{
				if (_TriggerNameString != null)
				{
					return SupportClass.ToByteArray(_TriggerNameString);
				}
				return null;
			}
		}
		public String TriggerNameString{get{return _TriggerNameString;}}
		public int GPIOstate{get{return _GPIOstate;}}
		internal EVT_GPIO_EventArgs(String EventData)
		{
			// "[name] GPIO [state]"
			if (EventData != null)
			{
				String match = SupportClass.ToString(BRIConstants.TRIGGER_NAME_END);  // " GPIO"
				int i = EventData.IndexOf(match);
				// i must be above 0, so a line that starts with " GPIO" has no name and is
				// ignored.
				if (i > 0)
				{
					_TriggerNameString = EventData.Substring(0, i);
					// Skips " GPIO" and one more blank, for example "T1 GPIO 3" gives state 3. An
					// unparsable or missing state stays 0.
					try
					{
						String sNum = EventData.Substring(i + match.Length +1);// " GPIO" + " "; skip extra blank
						_GPIOstate = System.Convert.ToInt32(sNum);
					}
					catch{}
				}
			}
		}
	}
}
