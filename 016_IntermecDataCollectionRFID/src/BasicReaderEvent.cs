namespace Intermec.DataCollection.RFID
{
	
	//--------------------------------------------------------------------------
	/// <summary> Event class to hold the RFID Reader events. Event types are:
	/// 
	/// EVT_UNKNOWN <br>
	/// Unknown event type
	/// 
	/// EVT_TRIGGER <br>
	/// Trigger/GPIO event type
	/// 
	/// EVT_RADIO <br>
	/// Radio event type
	/// 
	/// EVT_DCE <br>
	/// Device control event type
	/// 
	/// EVT_TAG <br>
	/// Tag event type
	/// 
	/// EVT_CENTER_TRIGGER <br>
	/// Center trigger event type
	/// 
	/// For EVT_RADIO, call GetRadioDutyCycleTimeleft(). // note that "time" is the amount left. not relative to the start anywhere.
	/// For EVT_CENTER_TRIGGER, call GetCenterTriggerState().
	/// 
	/// </summary>
	//--------------------------------------------------------------------------
	
	internal class BasicReaderEvent:System.EventArgs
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
		
		/// <summary>Event type when device connection is established </summary>
		internal const int EVT_READER_RECONNECTED = 21;
		
		/// <summary>Center trigger event type </summary>
		public const int EVT_CENTER_TRIGGER = 6;
		
		/// <summary>Maximum byte length of a trigger name </summary>
		public const int EVT_MAX_TRIGGER_NAME_SIZE = 200;
		
		//--------------------------------------------------------------------------
		// Private vars
		//--------------------------------------------------------------------------
		internal int eventType;
		/// <summary>
		/// A fixed 200-byte buffer reused across events; only the first triggerNameLen bytes are
		/// meaningful.
		/// </summary>
		internal byte[] triggerName;
		internal int triggerNameLen;
		internal int gpioState;
		internal int radioDutyCycleTimeleft;
		internal BasicBRIReader m_source;
		/// <summary>
		/// Zero here means no DCE type set, since the EVENT_TYPES members start at 1.
		/// </summary>
		internal EVT_DCE_EventArgs.EVENT_TYPES dceEventType;
		
		/// <summary> set GPIO State
		/// 
		/// </summary>
		internal virtual int GPIOstate
		{
			set
			{
				gpioState = value;
			}
			
		}
		
		/// <summary> returns the type of event as defined in the constants above.
		/// Value will be one of EVT_UNKNOWN, EVT_TRIGGER, EVT_RADIO, or EVT_DCE.
		/// 
		/// </summary>
		public virtual int EventType
		{
			get
			{
				return eventType;
			}
			
		}
		
		/// <summary> return the triggerName buffer associated with a receive trigger event
		/// 
		/// </summary>
		public virtual byte[] TriggerName
		{
			get
			{
				return triggerName;
			}
			
		}
		/// <summary>
		/// Reset by clear(); nothing in this class sets it to true.
		/// </summary>
		internal bool fCenterTriggerPull = false;
		
		/// <summary> Create a new ReaderEvent object.
		/// 
		/// Allocates internal data buffers but does not copy any data. 
		/// 
		/// </summary>
		/// <param name="source">
		/// 
		/// </param>
		public BasicReaderEvent(System.Object source) : base()
		{
			
			m_source = (BasicBRIReader) source;
			// The buffer is allocated once per instance, and clear() does not zero it, so old
			// bytes stay beyond triggerNameLen.
			triggerName = new byte[EVT_MAX_TRIGGER_NAME_SIZE];
			clear();
		}
		
		/// <summary> Set the length of the trigger name string for this event.
		/// 
		/// </summary>
		/// <param name="triggerNameLen">
		/// 
		/// </param>
		internal virtual void  setTriggerNameLen(int triggerNameLen)
		{
			// Setting a length also marks the event as a trigger event, so call this after
			// clear(), not before.
			eventType = EVT_TRIGGER;
			this.triggerNameLen = triggerNameLen;
		}
		
		/// <summary> Set the value of the radio duty cycle timeleft
		/// 
		/// </summary>
		/// <param name="radioDutyCycleTimeleft">
		/// 
		/// </param>
		internal virtual void  setRadioDutyCycleTimeleft(int radioDutyCycleTimeleft)
		{
			// Setting the time left also marks the event as a radio event.
			eventType = EVT_RADIO;
			this.radioDutyCycleTimeleft = radioDutyCycleTimeleft;
		}
		
		/// <summary> 
		/// Create a byte array containing the Trigger Name string in this event
		/// instance.
		/// 
		/// </summary>
		/// <returns> Trigger name string as a byte array
		/// </returns>
		public virtual byte[] CreateTriggerNameByteArray()
		{
			// Copies only the valid prefix; the length must be at most EVT_MAX_TRIGGER_NAME_SIZE
			// or Array.Copy throws.
			byte[] temp = new byte[triggerNameLen];
			
			System.Array.Copy(triggerName, 0, temp, 0, triggerNameLen);
			return temp;
		}
		
		/// <summary> Return the length of the trigger name
		/// 
		/// </summary>
		/// <returns> Length of event data
		/// </returns>
		public virtual int GetTriggerNameLen()
		{
			return triggerNameLen;
		}
		
		/// <summary> Return the duty cycle timeleft.
		/// 
		/// </summary>
		/// <returns> Length of radio duty cycle timeleft.
		/// </returns>
		public virtual int GetRadioDutyCycleTimeleft()
		{
			return radioDutyCycleTimeleft;
		}
		
		//--------------------------------------------------------------------------
		// Instance methods
		//--------------------------------------------------------------------------
		public virtual bool GetCenterTriggerState()
		{
			return fCenterTriggerPull;
		}
		
		/// <summary>
		/// Resets the fields so a pooled instance can be reused; it keeps m_source and the
		/// triggerName buffer.
		/// </summary>
		internal virtual void  clear()
		{
			eventType = EVT_UNKNOWN;
			triggerNameLen = 0;
			gpioState = 0;
			radioDutyCycleTimeleft = 0;
			fCenterTriggerPull = false;
			dceEventType = (EVT_DCE_EventArgs.EVENT_TYPES) 0;
		}
	}
}
