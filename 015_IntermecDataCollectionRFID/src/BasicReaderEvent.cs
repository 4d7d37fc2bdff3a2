/*
 * Holds the data for one reader event as EventArgs: a type code, a fixed 200-byte trigger name
 * buffer with its own length, GPIO state, radio duty cycle time left, DCE event type and a center
 * trigger flag. The constructor allocates the buffer once and calls clear, so one instance can be
 * refilled and reused. The setters for trigger name length and radio time also set the matching
 * event type. CreateTriggerNameByteArray copies out only the valid part of the name.
 */
namespace Intermec.DataCollection.RFID
{
    using System;

    /// <summary>
    /// This class stores event specific data like TriggerName and length
    /// </summary>
    internal class BasicReaderEvent : EventArgs
    {

        // GPI events
        public const int EVT_UNKNOWN = 1;
        public const int EVT_TRIGGER = 2;
        public const int EVT_RADIO = 3;
        public const int EVT_DCE = 4;
        public const int EVT_TAG = 5;
        internal const int EVT_READER_RECONNECTED = 21;

        // COMBO events
        public const int EVT_CENTER_TRIGGER = 6;

        /// <summary>
        /// Capacity of triggerName; triggerNameLen must stay within 0..200 or the Array.Copy in
        /// CreateTriggerNameByteArray throws.
        /// </summary>
        public const int EVT_MAX_TRIGGER_NAME_SIZE = 200;
        internal int eventType;
        internal byte[] triggerName;
        internal int triggerNameLen;
        internal int gpioState;
        internal int radioDutyCycleTimeleft;
        internal EVT_DCE_EventArgs.EVENT_TYPES dceEventType;

        internal bool fCenterTriggerPull = false;

        internal virtual int GPIOstate
        {
            set
            {
                gpioState = value;
            }

        }

        public virtual int EventType
        {
            get
            {
                return eventType;
            }
            
        }
        public virtual byte[] TriggerName
        {
            get
            {
                return triggerName;
            }
            
        }

        /// <summary>
        /// Creates a new basic event with an empty trigger name buffer and resets its data.
        /// </summary>
        public BasicReaderEvent(object source)
        {
            // Throws InvalidCastException if source is a non-null object that is not a
            // BasicBRIReader.
            m_source = (BasicBRIReader)source;
            triggerName = new byte[EVT_MAX_TRIGGER_NAME_SIZE];
            clear();
        }

        internal BasicBRIReader m_source = null;

        internal virtual void setTriggerNameLen(int triggerNameLen)
        {
            // Setting the length marks this as a trigger event; this method does not touch the
            // bytes in triggerName.
            eventType = EVT_TRIGGER;
            this.triggerNameLen = triggerNameLen;
        }

        internal virtual void setRadioDutyCycleTimeleft(int radioDutyCycleTimeleft)
        {
            eventType = EVT_RADIO;
            this.radioDutyCycleTimeleft = radioDutyCycleTimeleft;
        }

        public virtual byte[] CreateTriggerNameByteArray()
        {
            // Example: with triggerNameLen 5, returns a new 5-byte array holding
            // triggerName[0..4], so callers never get the shared buffer.
            byte[] tempByteArray = new byte[triggerNameLen];
            Array.Copy(triggerName, 0, tempByteArray, 0, triggerNameLen);
            return tempByteArray;
        }

        public virtual int GetTriggerNameLen()
        {
            return triggerNameLen;
        }

        public virtual int GetRadioDutyCycleTimeleft()
        {
            return radioDutyCycleTimeleft;
        }

        public virtual bool GetCenterTriggerState()
        {
            return fCenterTriggerPull;
        }

        internal virtual void clear()
        {
            // Only the length is zeroed, so old name bytes remain in the buffer but are hidden.
            eventType = EVT_UNKNOWN;
            triggerNameLen = 0;
            gpioState = 0;
            radioDutyCycleTimeleft = 0;
            fCenterTriggerPull = false;
            dceEventType = ((EVT_DCE_EventArgs.EVENT_TYPES)0);
        }
    }
}
