using System;

namespace Intermec.DataCollection.RFID
{
	public class EVTADV_Overflow_EventArgs : System.EventArgs
	{
		#region Constants
		//Event Types for this Event
		public const int EVT_UNKNOWN	= 1;
		/// <summary>
		/// Numbers that identify which kind of event the overflow packet refers to.
		/// </summary>
		public const int EVT_TRIGGER	= 2;
		public const int EVT_RADIO		= 3;
		public const int EVT_DCE		= 4;
		public const int EVT_TAG		= 5;
		public const int EVT_CENTER_TRIGGER = 6;
		#endregion
		
		private int eventType;

		internal EVTADV_Overflow_EventArgs(int aEventType)
		{
			this.eventType = aEventType;
		}

		///<summary>Returns the event type contained in the BRI overflow response packet.</summary>
		public virtual int EventType
		{
			get{return eventType;}
		}
		
	}
}
