namespace Intermec.DataCollection.RFID
{
	
	/// <summary>
	/// Reports which kind of event was dropped on overflow; the EVT_ constants carry the same
	/// values as in BasicReaderEvent, so codes pass between the two unchanged.
	/// </summary>
	public class EVT_Overflow_EventArgs:System.EventArgs
	{
		/// <summary>Unknown event type </summary>
		public const int EVT_UNKNOWN = 1;
		
		/// <summary>Trigger/GPIO event type </summary>
		public const int EVT_TRIGGER = 2;
		
		/// <summary>Radio event type </summary>
		public const int EVT_RADIO = 3;
		
		/// <summary>Device control event type </summary>
		public const int EVT_DCE = 4;
		
		/// <summary>Tag event type </summary>
		public const int EVT_TAG = 5;
		
		/// <summary>Center trigger event type </summary>
		public const int EVT_CENTER_TRIGGER = 6;
		
		/// <summary>
		/// Holds one of the EVT_ constants above; the value is not range-checked.
		/// </summary>
		private int eventType;
		
		internal EVT_Overflow_EventArgs(int aEventType)
		{
			eventType = aEventType;
		}
		
		/// <summary> Get the type of event.
		/// 
		/// </summary>
		/// <returns> EventType to request 
		/// </returns>
		public virtual int EventType
		{
			get
			{
				return eventType;
			}
			
		}
	}
}
