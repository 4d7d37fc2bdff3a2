using System;
using System.Threading;
using System.Collections;
using System.Windows.Forms;
using Intermec.DataCollection.RFID.TagProtocol;


namespace Intermec.DataCollection.RFID
{
	/// <summary>
	/// Summary description for EventProcessor.
	/// </summary>
	internal class EventProcessor : IThreadRunnable
	{
		public SupportClass.ThreadClass myThread;
		private	BasicBRIReader owner;
		private bool isRunning;

		private	EventQueue eventQueue;

		public EventProcessor(BasicBRIReader owner)
		{
			// save the owner for callbacks
			this.owner	= owner;
			isRunning	= false;

			// Save reference to Event-queue.
			// This is a "running static" not in the property, so CF thinks there is no reference
			// to the queue and garbage collects it.
			eventQueue	= owner.eventQueue;
		}

		public virtual void start()
		{
			if( myThread == null)
			{
				myThread = new SupportClass.ThreadClass (new System.Threading.ThreadStart (Run));
				myThread.Name = "EventProcessor";
				myThread.Start();
			}
		}

		public virtual void stop()
		{
			isRunning = false;

			if(myThread != null)
			{
                // The thread is interrupted on the queue object because the waits key their events
                // and flags on the queue instance.
                myThread.Interrupt(eventQueue);
			}
		}

		private void handleError()
		{
			isRunning = false;
		}

		public virtual void Run()
		{
            isRunning = true;
            owner.EventThreadStatus = true;

			// If we are Auto-triggerwait operation mode, send triggerwait.
			if (owner.m_fAutoPollTriggerEvents)
			{
				try
				{
					// A failure to send the initial triggerwait is only logged, and the loop still
					// starts.
					owner.readyForNextTriggerEvent ();
				}
				catch (BasicReaderException ex)
				{
					owner.logger.logTrace ("EventProcessor - send triggerwait error, " + ex.Message, BasicBRIReader.LoggerOptions.TraceSeverityLevels.ERROR);
				}
			}
            while (isRunning)
            {
                BasicReaderEvent evt = null;
                // dequeue and notify

                // change to not remove the event object but to have the Dequeue just return it.
                // then we dispatch it and when done then we release it.
                owner.logger.logTrace("EventProcessor - wait", BasicBRIReader.LoggerOptions.TraceSeverityLevels.DEBUG);
                try
                {
                    evt = eventQueue.dequeue();
                }
                catch (System.ArgumentException)    // bad-arg from queue handler
                {
                    evt = null;
                }

                owner.logger.logTrace("EventProcessor - awake", BasicBRIReader.LoggerOptions.TraceSeverityLevels.DEBUG);

                // dequeue returns null only on interrupt or an ArgumentException, and either one
                // ends the thread.
                if (null == evt)
                {
                    isRunning   = false;    // Queue wait was interrupted.
                }
                else
                {
                    // Dispatch the event.
                    try
                    {
                        // Put the event under the executing object.
                        owner.TmpEventPark	= evt;

                        if (owner.OwnerCtrl == null)
                        {
                            owner.fireAsyncEvent(owner, evt);
                        }
                        else
                        {
                            // Invoke blocks until the UI thread has run the handler, so the slot
                            // is not released while the handler is still using it.
                            owner.OwnerCtrl.Invoke(new System.EventHandler(owner.fireAsyncEvent));
                        }
                    }
                    catch (BasicReaderException ex)
                    {
                        owner.logger.logTrace("EventProcessor - error, " + ex.Message, BasicBRIReader.LoggerOptions.TraceSeverityLevels.ERROR);
                    }
                    catch (Exception ex)
                    {
                        owner.logger.logTrace("EventProcessor - error, " + ex.Message, BasicBRIReader.LoggerOptions.TraceSeverityLevels.ERROR);
                    }
                    finally
                    {
                        try
                        {
                            // The slot is released only after dispatch. The ring slot stays owned
                            // by the handler until this point, so the producer cannot reuse it
                            // early.
                            eventQueue.releaseEvent();
                        }
                        catch { }
                    }
                }
            }
			owner.logger.logTrace("EventProcess - thread exits", BasicBRIReader.LoggerOptions.TraceSeverityLevels.DEBUG);

        }   // end Run
    }
}
