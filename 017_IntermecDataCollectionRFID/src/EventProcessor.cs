using System;
using System.Threading;

namespace Intermec.DataCollection.RFID
{
	/// <summary>
	/// Summary description for EventProcessor.
	/// </summary>
	internal class EventProcessor : IThreadRunnable
	{
		public Thread myThread = null;
		public Timer myIdleTimer = null;
		private BasicBRIReader owner;
		private bool isRunning = true;

		public EventProcessor(BasicBRIReader owner)
		{
			this.owner = owner;
			isRunning = false;
		}

		/// <summary>
		/// One-shot idle callback: once the queue has grown past EventQueueSize and has drained
		/// below it, capacity is reduced back to EventQueueSize.
		/// </summary>
		public void MyTimerCallBack(Object state)
		{
			try 
			{
				lock (owner.eventQueue.SyncRoot)
				{
					// if we have enough room in the event queue, shrink the queue capacity
					if (owner.eventQueue.Capacity > owner.EventQueueSize &&
						owner.eventQueue.Count < owner.EventQueueSize)
					{
						owner.eventQueue.TrimToSize();
						owner.eventQueue.Capacity = owner.EventQueueSize;
					}
				}
			} 
			catch {}
		}

		public virtual void start()
		{
			if (myThread == null)
			{
				// Fires once after 10 s; Run pushes it back another 10 s on each wakeup, so it
				// fires only after 10 s without events.
				myIdleTimer = new Timer(new TimerCallback(MyTimerCallBack), null, 
					10000 /*first callback*/,
					System.Threading.Timeout.Infinite /*one-time callback*/);
	
				myThread = new Thread(new ThreadStart(this.Run));
				myThread.Name = "EventProcessor";
				myThread.IsBackground = true;
				myThread.Start();
			}
		}	

		public virtual void stop()
		{
			// Clearing the flag alone would not end Run while it blocks in WaitOne, so the queue
			// event is also signalled.
			isRunning = false;
			if (myThread != null)
			{
				owner.QueueEvent.Set();
			}
		}

		private void handleError()
		{
			this.isRunning = false;
		}

		/// <summary>
		/// This method runs in a different thread.
		/// </summary>
		public void Run()
		{
			// events are queued to the set elsewhere.
			// main driver loop for processing them.
			isRunning = true;
			BasicReaderEventArgs eventArgs;
			int queueCount;
			owner.EventThreadStatus = true;
			// Asks for the first trigger event before the loop; a failure is logged and the loop
			// still starts.
			if (owner.m_fAutoPollTriggerEvents)
			{
				try
				{
					owner.readyForNextTriggerEvent();
				}
				catch (BasicReaderException brev)
				{
					owner.logger.logTrace("EventProcessor - send triggerwait error, "+brev.Message, 
						BasicBRIReader.LoggerOptions.TraceSeverityLevels.ERROR);
				}
			}
			while (isRunning)
			{
				owner.QueueEvent.WaitOne();
				// The flag is checked again after waking, so a wakeup caused by stop() dispatches
				// nothing.
				if (isRunning)
				{
					// extend the idle timer timeout
					myIdleTimer.Change(10000, Timeout.Infinite);

					// One event is handled per wakeup; if more remain, the event is set again
					// below so the next pass handles them.
					queueCount = owner.eventQueue.Count;
					if (queueCount > 0)
					{
						try
						{
							// read the first element from the event queue
							lock(owner.eventQueue.SyncRoot)
							{
								eventArgs = (BasicReaderEventArgs)owner.eventQueue[0];
								owner.eventQueue.RemoveAt(0);  // consumed
								queueCount--;
							}
							// With no owner control, handlers run on this background thread;
							// otherwise they are marshalled asynchronously to the control's
							// thread.
							if (owner.OwnerCtrl == null)
							{
								owner.fireAsyncEvent(owner, eventArgs);
							}
							else
							{
								// The event must be fired in the mainform's thread.
								owner.OwnerCtrl.BeginInvoke(owner.MyDelegateFire, new object[]{owner, eventArgs});
							}
						}
						catch
						{
						}
						if (queueCount > 0)
						{
							owner.QueueEvent.Set();
						}
					}
				}
			}
            owner.logger.logTrace("EventProcessor - thread exits.",
				BasicBRIReader.LoggerOptions.TraceSeverityLevels.DEBUG);
		}
	}
}
