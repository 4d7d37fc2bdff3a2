namespace Intermec.DataCollection.RFID{


	/// <summary> This class represents the Event arguments for the EVENT_OVERFLOW (Event Overflow) event.
	///</summary>
	///
	public class EVTADV_Overflow_EventArgs:System.EventArgs
	{
		
		/// <summary>
		/// These are event-type codes for EventType. No constant uses 6. EventType returns whatever
		/// code it was given, unchecked.
		/// </summary>
		public const int EVT_UNKNOWN = 1;
		public const int EVT_TRIGGER = 2;

		public const int EVT_RADIO = 3;
		public const int EVT_DCE = 4;
		public const int EVT_TAG = 5;

		public const int EVT_CENTER_TRIGGER = 7;

		private int eventType;

		internal EVTADV_Overflow_EventArgs(int aEventType)
		{
			this.eventType = aEventType;
		}

		public virtual int EventType
		{
			get
			{
				return eventType;
			}
		}
	}
}
