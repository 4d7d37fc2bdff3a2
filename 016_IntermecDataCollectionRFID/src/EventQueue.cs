using System;
using System.Threading;

namespace Intermec.DataCollection.RFID
{
	/// <summary>
	/// Summary description for EventQueue.
	/// </summary>
	internal class EventQueue
	{
		private	int EVT_QUEUE_SIZE;
		private int tail;
		private int head;
		private bool dispatching;
        private BasicReaderEvent [] brEventArray;
        internal virtual BasicReaderEvent TailNode
        {
            get
            {
                // The producer fills the slot at tail before calling queue(). queue() then
                // advances tail, which publishes that slot to the consumer.
                return brEventArray [tail];
            }
        }
		private BasicBRIReader Owner		= null;
		private int nEventSubscribers	= 0;
		public EventQueue(object source)
		{
			Owner						= (BasicBRIReader) source;
			EVT_QUEUE_SIZE				= Owner.EventQueueSize;
			nEventSubscribers			= 0;  // Initialize to 0, set to value later. 
            // The slots are preallocated and reused rather than allocated per event. One slot
            // always stays empty to tell full from empty, so size N holds N-1 events; for example,
            // size 4 holds 3.
            brEventArray   				= new BasicReaderEvent[EVT_QUEUE_SIZE];
            for (int i = 0; i < EVT_QUEUE_SIZE; i++)
            {
                brEventArray[i] = new BasicReaderEvent(source);
            }
		}		

		/// <summary>
		/// Flush:  Flush pending events from queue.
		/// </summary>
		internal void Flush()
		{
			lock(this)
			{
				// Empty pending queue.		
				tail = dispatching ? (head + 1) % EVT_QUEUE_SIZE : head;
			}
		}

		/// <summary>
		/// enqueue:  Enqueue event into FIFO.  If queue would overflow, 
		/// notify client to handle the condition.
		/// </summary>
		internal virtual void queue()
		{
			lock(this)
			{
				// The subscriber count is sampled only here. The dequeue loop reads this cached
				// value, so a consumer waiting for subscribers wakes only when the next event is
				// queued.
				nEventSubscribers = Owner.EventHandlerCount;

				// Handshake with readthread:
				if (nEventSubscribers == 0) 
				{
					// Nobody home -Don't queue events
					tail = dispatching ? (head + 1) % EVT_QUEUE_SIZE : head;	// Flush the current queue...
					Owner.logger.logTrace("EventQueue - Flush", BasicBRIReader.LoggerOptions.TraceSeverityLevels.DEBUG);
					return;
				}

				// Upload incoming ControlEvent to the event queue.
				int oldTail = tail;
				tail = (tail + 1) % EVT_QUEUE_SIZE;
			
				// check for overflow
				if( tail == head ) 
				{
					// Buffer Overflow -  inform event handler.
					tail = oldTail;	
					// Response to event at desktop equivalent:
					if (Owner.DispatchOverflowHandler (brEventArray[tail].EventType) == false) 
					{
						// Overflow event is not configured to prevent default behavior - throw exception.
						throw new BasicReaderException (-59);
					}
				}
				else
				{
					Owner.logger.logTrace("EventQueue - notify", BasicBRIReader.LoggerOptions.TraceSeverityLevels.DEBUG);
					// notify any thread waiting in dequeue
					CFThreadStates.Pulse(this);
	                        
					Owner.logger.logTrace("EventQueue - notified", BasicBRIReader.LoggerOptions.TraceSeverityLevels.DEBUG);
				}
			}
		}

		/// <summary>
		/// dequeue:  Remove event from list and deliver it to caller.
		/// </summary>
		internal virtual BasicReaderEvent dequeue()
		{
			lock(this)
			{
				while (head == tail || nEventSubscribers == 0)
				{
					while(nEventSubscribers == 0)
					{
						// Wait for Subscriber before doing dequeue processing...
						Owner.logger.logTrace("EventQueue - NS-sleep", BasicBRIReader.LoggerOptions.TraceSeverityLevels.DEBUG);
						
						// Wait indefinately for pulse.
						if (!CFThreadStates.Wait(this))
						{
							Owner.logger.logTrace("EventQueue - (CF)NS-interrupted", BasicBRIReader.LoggerOptions.TraceSeverityLevels.DEBUG);
							return null;	// DESKTOP catches sync exception (Thread.interrupt) in eventProcessor.run, sets done=true.
											// CF lib "interrupts"/releases the Thread.Wait by returns false to allow caller
											// to break out properly.
						}
	                    Owner.logger.logTrace("EventQueue - NS-awake", BasicBRIReader.LoggerOptions.TraceSeverityLevels.DEBUG);
	                    if (nEventSubscribers == 0)
	                    {
		                    // Any event queued while there were no subscribers is discarded.
		                    tail = head;	// Flush whatever got queued while we were sleeping.
						}
					}

					while(head == tail && nEventSubscribers != 0)
					{
						Owner.logger.logTrace("EventQueue - wait", BasicBRIReader.LoggerOptions.TraceSeverityLevels.DEBUG);
						
						// nothing in the queue, sleep
						// ...but don't sleep during interrupts (between nibbles) because it is a race condition to 
						// sleep between setting the interrupt flag and calling Interrupt().
						if (!CFThreadStates.Wait (this))
						{
							Owner.logger.logTrace("EventQueue - (CF)interrupted", BasicBRIReader.LoggerOptions.TraceSeverityLevels.DEBUG);
							return null;	// DESKTOP catches sync exception (Thread.interrupt) in eventProcessor.run, sets done=true.
											// CF lib "interrupts"/releases the Thread.Wait by returns false to allow caller
											// to break out properly.
						}
						Owner.logger.logTrace("EventQueue - awake", BasicBRIReader.LoggerOptions.TraceSeverityLevels.DEBUG);
					}
				}
			
				// dequeue				
                BasicReaderEvent	evt		= brEventArray[head];
					dispatching = true;
					return evt;
			}
		}

		/// <summary>
		/// Because events must be processed in separate thread by client code, this was changed from removeTailNode.
		/// </summary>
		internal virtual void releaseEvent()
		{
			lock (this)
			{
				// the head must increment to move the next element to the head
				head = (head + 1) % EVT_QUEUE_SIZE;
				dispatching = false;
			}
		}
	}
}
