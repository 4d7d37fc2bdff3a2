namespace Intermec.DataCollection.RFID
{
    using System;

	/// <summary> An event type for the GPIO trigger status messages from the reader.
	/// The purpose of this event-type is to support special events in Endura readers.
	/// </summary>
    
	public class EVT_GPIO_EventArgs : EventArgs
	{
		private String _TriggerNameString = null;
		private int _GPIOstate = 0;

		public byte[] TriggerName
		{
			get 
			{
				if (null != _TriggerNameString)
				{
					return SupportClass.ToByteArray(_TriggerNameString);
				}
				else
				{
					return null;
				}
			}
		}
		public String TriggerNameString
		{
			get 
			{
				return _TriggerNameString;
			}
		}
		public int GPIOstate
		{
			get 
			{
				return _GPIOstate;
			}
		}
		
		
		/// <summary>
		/// Constructor for a GPIO trigger event. Parameter EventData 
		/// can be null.
		/// </summary>
		/// <param name="EventData">the original string that holds the GPIO EVENT.</param>
		internal EVT_GPIO_EventArgs(String EventData) : base()
		{
			if (EventData != null)
			{
				String endToken = SupportClass.ToString(BRIConstants.TRIGGER_NAME_END);
				int endIndex = EventData.IndexOf(endToken);
				// The name is the text before " GPIO" and must be non-empty.
				if (endIndex > 0 )
				{
					_TriggerNameString = EventData.Substring(0, endIndex);
					// The +1 skips one separator after the token: "T1 GPIO 5" gives endIndex 2,
					// name "T1", and the state read from index 8, "5". A missing state or a bad
					// number leaves 0.
					try
					{
						String GPIOstateString = EventData.Substring(endIndex + endToken.Length + 1);
						_GPIOstate = Convert.ToInt32( GPIOstateString );
					}
					catch
					{
					}
				}
			}
		}
	}
}
