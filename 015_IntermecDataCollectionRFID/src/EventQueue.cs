namespace Intermec.DataCollection.RFID
{
    /// <summary>
    /// A simple implementation of a bounded-buffer event queue. Interrupts while waiting
    /// make dequeue return null instead of raising exceptions.
    /// Flush operations are implemented by resetting the buffer insert index (tail) to the
    /// release index (head), or just past it while the consumer holds an unreleased event.
    /// Insert operations are executed by the event source classes
    /// through queue, while release operations are executed by the event consumer class
    /// through dequeue and releaseEvent. The EventQueue thus operates 
    /// as a multiple-producer (multiple event sources), single-consumer, bounded-buffer.
    /// </summary>
    internal class EventQueue
    {
        private int EVT_QUEUE_SIZE;
        private int tail; /* index of insert position */
        private int head; /* index of release position */
        private bool eventHeld = false; /* consumer holds the head slot until releaseEvent */
        private BasicReaderEvent[] brEventArray;

        /// <summary>
        /// The slot at tail is the one a producer fills before calling queue(), which then
        /// publishes it.
        /// </summary>
        internal virtual BasicReaderEvent TailNode
        {
            get
            {
                return brEventArray[tail];
            }
            
        }

        private BasicBRIReader Owner = null;
        private int nEventSubscribers = 0;

        public EventQueue(object source)
        {
            Owner = (BasicBRIReader)source;
            EVT_QUEUE_SIZE = ((BasicBRIReader)source).EventQueueSize;
            nEventSubscribers = 0;
            brEventArray = new BasicReaderEvent[EVT_QUEUE_SIZE];
            for (int i = 0; i < EVT_QUEUE_SIZE; i++)
                brEventArray[i] = new BasicReaderEvent(source);
        }

        // synchronized method to flush the event queue
        // implemented by resetting tail to the current
        // head location (or just past it while the consumer
        // holds the head event), i.e. everything in the queue
        // after the head location is discarded.
        internal void Flush()
        {
            lock (this)
            {
                // Discards every pending event; the consumer's current head slot stays valid until
                // releaseEvent.
                tail = eventHeld ? (head + 1) % EVT_QUEUE_SIZE : head;
            }
        }

        // Synchronized event queue access sequence. The processing required to determine the insert position and increment the
        // position are implemented within a synchronized code block to avoid race conditions when this method
        // is called by other event source threads. The check for full queue also occurs within the sync block.
        internal virtual void queue()
        {
            int newTail;
            lock (this)
            {
                // Subscriber count is refreshed only here, so dequeue sees new subscribers after
                // the next queue() call and its Pulse.
                nEventSubscribers = Owner.EventHandlerCount;
                if (nEventSubscribers == 0)
                {
                    // With no subscribers the queue is emptied instead of storing an event nobody
                    // would receive.
                    tail = eventHeld ? (head + 1) % EVT_QUEUE_SIZE : head;
                    Owner.logger.logTrace("EventQueue - Flush", BasicBRIReader.LoggerOptions.TraceSeverityLevels.DEBUG);
                    return;
                }
                // init the next insert position
                newTail = tail;

                // pre-increment and check for valid position relative to head
                tail = (tail + 1) % EVT_QUEUE_SIZE;
                if (tail == head) //overflow condition
                {
                    // Undo the advance so the unpublished event stays in the tail slot and nothing
                    // already queued is overwritten.
                    tail = newTail; //reset
                    // The owner decides how to handle overflow; if it declines, error -59 is
                    // raised to the producer.
                    if (!Owner.DispatchOverflowHandler(brEventArray[tail].EventType))
                        throw new BasicReaderException(-59);
                    return;
                }

                Owner.logger.logTrace("EventQueue - notify", BasicBRIReader.LoggerOptions.TraceSeverityLevels.DEBUG);
                // Pulse wakes only one waiter, which suits the single consumer this queue is built
                // for.
                CFThreadStates.Pulse(this);
                Owner.logger.logTrace("EventQueue - notified", BasicBRIReader.LoggerOptions.TraceSeverityLevels.DEBUG);
            }
        }

        // Method used by the reader object to retrieve and dispatch events. The reader waits until
        // there is an event and a subscriber, then returns the head location without releasing it.
        internal virtual BasicReaderEvent dequeue()
        {
            BasicReaderEvent eventData;
            lock (this)
            {

                // Both inner loops recheck their conditions after every wake, so spurious or stale
                // pulses simply loop back to waiting.
                while (head == tail || nEventSubscribers == 0)
                {
                    // wait for state to change
                    while (nEventSubscribers == 0)
                    {
                        try
                        {
                            Owner.logger.logTrace("EventQueue - NS-sleep", BasicBRIReader.LoggerOptions.TraceSeverityLevels.DEBUG);
                            CFThreadStates.Wait(this);
                            Owner.logger.logTrace("EventQueue - NS-awake", BasicBRIReader.LoggerOptions.TraceSeverityLevels.DEBUG);
                        }
                        catch (System.Threading.ThreadInterruptedException)
                        {
                            Owner.logger.logTrace("EventQueue - NS-interrupted", BasicBRIReader.LoggerOptions.TraceSeverityLevels.DEBUG);
                            // Interrupt or abort ends the wait with null, so the consumer must
                            // treat null as a stop signal rather than an event.
                            return null;
                        }
                        catch (System.Threading.ThreadAbortException)
                        {
                            Owner.logger.logTrace("EventQueue - NS-interrupted via abort", BasicBRIReader.LoggerOptions.TraceSeverityLevels.DEBUG);
                            return null;
                        }
                        // Events arriving while no one subscribed are dropped once the consumer
                        // wakes.
                        if (nEventSubscribers == 0)
                            tail = head;
                    }

                    // while there are subscribers but nothing to send to the event handler, keep waiting
                    while (head == tail && nEventSubscribers != 0)
                    {
                        try
                        {
                            Owner.logger.logTrace("EventQueue - wait", BasicBRIReader.LoggerOptions.TraceSeverityLevels.DEBUG);
                            CFThreadStates.Wait(this);
                            Owner.logger.logTrace("EventQueue - awake", BasicBRIReader.LoggerOptions.TraceSeverityLevels.DEBUG);
                        }
                        catch (System.Threading.ThreadInterruptedException)
                        {
                            Owner.logger.logTrace("EventQueue - interrupted", BasicBRIReader.LoggerOptions.TraceSeverityLevels.DEBUG);
                            return null;
                        }
                    }
                }
                // The head slot is returned without advancing; producers cannot overwrite it until
                // releaseEvent moves head.
                eventData = brEventArray[head];
                eventHeld = true;
                return eventData;
            }
        }

        // Synchronized method to release the head location. We do not release all event handles
        // or parameters when releasing an event, since the event returned by dequeue is still
        // in use by the consumer until it is released. Note that there is no check for
        // empty queue since it is not possible to release an event before determining there
        // is an event.
        internal virtual void releaseEvent()
        {
            lock (this)
            {
                // Must be called exactly once per non-null dequeue result; calling it on an empty
                // queue would move head past tail.
                head = (head + 1) % EVT_QUEUE_SIZE;
                eventHeld = false;
            }
        }
    }
}
