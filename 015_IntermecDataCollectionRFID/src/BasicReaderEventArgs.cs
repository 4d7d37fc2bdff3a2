/*
 * Wraps one reader event as a type plus its raw text, and marks every event except tag reads as
 * high priority.
 */
using System;

namespace Intermec.DataCollection.RFID
{
	
	public class BasicReaderEventArgs : EventArgs
	{
		private EventTypes _EventType;
		private string _EventData;
		internal bool HighPriority;

		internal BasicReaderEventArgs(EventTypes ThisType, string EventData)
		{
			this.EventType = ThisType;
			this.EventData = EventData;
			if (EventType == EventTypes.EVT_TAG)
			{
				this.HighPriority = false;
			}
			else
			{
				this.HighPriority = true;
			}
		}

		public enum EventTypes
		{
			/// <summary>
			/// Later members number on from 1, so EVT_TAG is 5 and EVT_CENTER_TRIGGER is 7;
			/// inserting a member shifts every value after it.
			/// </summary>
			EVT_UNKNOWN = 1,
			EVT_TRIGGER,
			EVT_RADIO,
			EVT_DCE,
			EVT_TAG,
			EVT_READER_RECONNECTED,
			EVT_CENTER_TRIGGER,
			EVT_BATTERY, //Battery voltage event.
			EVT_THERMAL, //Internal thermal event.
			EVT_RESET,
			EVT_TRIGGERACTION,
			EVT_ANTFAULT,
			EVT_NXPALARM
		}

		public EventTypes EventType
		{
			get { return _EventType; }
			internal set { _EventType = value; }
		}

		public string EventData
		{
			get { return _EventData; }
			internal set { _EventData = value; }
		}
	} //class BasicReaderEventArgs
}
