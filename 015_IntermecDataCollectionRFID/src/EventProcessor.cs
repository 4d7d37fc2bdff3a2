namespace Intermec.DataCollection.RFID
{
	using System;
	using System.Threading;
	using SM= Intermec.DataCollection.RFID.BasicBRIReader;



	/// <summary>
	/// Runs one background thread that takes queued events from the owner one at a time and hands
	/// each to the owner's fire method or, when an owner control is set, to that control's thread.
	/// </summary>
	internal class EventProcessor : IThreadRunnable
	{
		// This class is used to simply fire the async event
		// Processes events queued in 'BasicReaderEventArgs'
		// Passes the event to the owner


		private SM owner;
		public Thread myThread = null;
		private bool isRunning = true;
        public System.Threading.Timer myIdleTimer;

		public EventProcessor( SM owner )
		{
			this.owner = owner;
			this.isRunning = false;
		}

        /// <summary>
        /// Runs once, 10 s after the last wake. It shrinks capacity back to EventQueueSize only
        /// when capacity is above that size and Count is below it, because setting Capacity below
        /// Count throws. Exceptions are dropped because this runs on a timer thread.
        /// </summary>
        public void MyTimerCallBack(object state)
        {
            try
            {
                // Lock the queue while reading items
                lock (owner.eventQueue.SyncRoot)
                {

                    // check the queue size against the limit
                    // when reach the limit, free up spaces
                    if (!(owner.eventQueue.Capacity <= owner.EventQueueSize ||
                          owner.eventQueue.Count >= owner.EventQueueSize))
                    {
                        // no need to move. since we can only take out the first item.
                        owner.eventQueue.TrimToSize();
                        // make the capacity smaller
                        owner.eventQueue.Capacity = owner.EventQueueSize;
                    }
                }
            }
            catch
            {
            }
        }


		public virtual void start()
		{
			if( myThread == null )
			{
                // One-shot timer with period Infinite; Run re-arms it on every wake.
                myIdleTimer = new System.Threading.Timer(new System.Threading.TimerCallback(this.MyTimerCallBack), null, 10000, Timeout.Infinite);
				myThread = new Thread( new ThreadStart( this.Run ) );
				myThread.Name = "EventProcessor";
				myThread.IsBackground = true;
				myThread.Start();
			}
		}

		public virtual void stop()
		{
			isRunning = false;
			if( myThread != null )
			{
				// Wakes the thread blocked in WaitOne so it sees isRunning false and exits.
				owner.QueueEvent.Set();
			}
		}

		private void handleError()
		{
			isRunning = false;
		}


		public void Run()
		{
			isRunning = true;
			owner.EventThreadStatus = true;
			if (owner.m_fAutoPollTriggerEvents)
			{
				try
				{
					// A failure here is only logged; the delivery loop still starts.
					owner.readyForNextTriggerEvent();
				}
				catch (BasicReaderException er)
				{
					owner.logger.logTrace("EventProcessor - send triggerwait error, " + er.Message,
										  SM.LoggerOptions.TraceSeverityLevels.ERROR);
				}
			}
			
			while( isRunning )
			{
				// wait until there is a response
				owner.QueueEvent.WaitOne();

				// check if we are still running. the response maybe signaled because of stop()
				if( !isRunning )
				{
					break;
				}
                // Pushes the idle trim another 10 s out while events keep arriving.
                myIdleTimer.Change(10000, Timeout.Infinite);
				// get queue size
				int count = owner.eventQueue.Count;

				// check if there are events
				if( count == 0 )
				{
					// There is no event.  continue the while loop.  if we are stopped then
					// the loop will exit since we are not "running"
					continue;
				}
				
				// get the latest event queued to pass to the listener

				try
				{						  
					// Only one event is taken per wake. Control.Invoke blocks until the handler
					// returns on the control's thread. Any exception from delivery is swallowed so
					// the loop keeps running.
					BasicReaderEventArgs ev;

					// Lock the queue while reading items
					lock( owner.eventQueue.SyncRoot )
					{					  
						// Grab the first event in the queue.
						ev = (BasicReaderEventArgs)owner.eventQueue[ 0 ];

						// Remove that event from the queue.
						owner.eventQueue.RemoveAt( 0 );
						count--;
					}

					// Fire the Asynchronous event
					if( null == owner.OwnerCtrl )
						owner.fireAsyncEvent( owner, ev );
					else
						owner.OwnerCtrl.Invoke(
							owner.MyDelegateFire, new Object[]{owner,ev} );
				}
				catch
				{
				}
				// Each wake delivers one event, so any remaining events need another signal to be
				// drained.
				if (count > 0)
				{
					// there are still events in the queue.  signal again to pick them up.
					owner.QueueEvent.Set();
				}

			}
		}

	}
}
