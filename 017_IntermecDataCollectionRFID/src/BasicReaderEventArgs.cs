using System;

namespace Intermec.DataCollection.RFID
{
	/// <summary>
	/// Summary description for BasicReaderEventArgs.
	/// </summary>
	public class BasicReaderEventArgs : System.EventArgs
	{
		public enum EventTypes
		{
			EVT_UNKNOWN  = 1,
			EVT_TRIGGER  = 2,	// click or release
			EVT_RADIO    = 3,
			EVT_DCE      = 4,
			EVT_TAG      = 5,
			EVT_READER_RECONNECTED = 6,
			EVT_CENTER_TRIGGER = 7,
			EVT_BATTERY = 8,
			EVT_THERMAL = 9,
			EVT_RESET = 10,
			EVT_TRIGGERACTION = 11,
			EVT_ANTFAULT = 12,
			EVT_NXPALARM = 13
		}
		private EventTypes _EventType;
		private String _EventData;
		/// <summary>
		/// Set only by the constructor from the event type and data.
		/// </summary>
		private int _EventPriority;  // 1 = normal, 2 = high (tags), 3 = button events
		internal BasicReaderEventArgs(EventTypes ThisType, String EventData)
		{
			String[] words = null;

			// properties should not have any side effects if possible, e.g. setters probably shouldn't raise exceptions.
			// In other words, let the internal event object be fully constructed on return from this constructor.
            EventType = ThisType;
			this.EventData = EventData;
			EventPriority = 1;  // default priority
			// Priority 3 goes only to DCE events whose first word is BUTTON and that have at least
			// two words.
			switch (EventType)
			{
				case EventTypes.EVT_DCE:
					try
					{
						words = EventData.Split((new char[]{' '}));
						if (words.Length >= 2)
						{
							if (words[0] == BRIConstants.DCE_EVENT_BUTTON)
							{
								this.EventPriority = 3;
							}
						}
					}
					catch {}
					break;
				case EventTypes.EVT_TAG:
					this.EventPriority = 2;
					break;
				default:
					break;
			}
		}
		public EventTypes EventType
		{
			get{return _EventType;}
			internal set{_EventType = value;}
		}
		public String EventData
		{
			get{return _EventData;}
			internal set{_EventData = value;}
		}
		public int EventPriority
		{
			get {return _EventPriority;}
			internal set{_EventPriority = value;}
		}
	}
}
