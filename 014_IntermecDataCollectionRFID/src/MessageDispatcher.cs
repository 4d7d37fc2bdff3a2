using System;
using System.Linq;
using System.Text;
using System.Threading;

namespace Intermec.DataCollection.RFID
{
    /// <summary>
    /// Message dispatcher starts a background thread that receives the reader based events from the queue
    /// and communicates these events through the OnMessageDispatch event
    /// </summary>
    public class MessageDispatcher
    {
        /// <summary>
        /// Read in a loop by the worker thread and set by StopDispatcher to end that loop.
        /// </summary>
        bool bDone = false;
        IntPtr _comHandle;
        
        /// <summary>
        /// Callback event for the message based event model
        /// </summary>
        public event MessageDispatchEventHandler OnMessageDispatch;

        Thread workerThread;

        /// <summary>
        /// Default constructor
        /// </summary>
        public MessageDispatcher()
        {

        }
        
        /// <summary>
        /// Starts the message dispatcher
        /// </summary>
        /// <param name="comHandle"></param>
        /// <param name="window_handle"></param>
        protected void StartDispatcher(IntPtr comHandle, IntPtr window_handle)
        {
            // Reset first, so a dispatcher that was stopped and is started again runs its loop
            // again.
            bDone = false;
            _comHandle = comHandle;
            // The native queue is started before the worker thread, so the first poll finds an
            // active queue.
            DispatcherAPI.StartDispatcher(comHandle, window_handle);

            workerThread = new Thread(new ThreadStart(CheckForData));

            workerThread.Start();

        }

        /// <summary>
        /// Stops the message dispatcher, if this is not called before the object is killed, 
        /// big problems tend to follow. So DON'T FORGET TO CALL IT!
        /// </summary>
        protected void StopDispatcher()
        {
            bDone = true;
            // Gives the worker half a second to see bDone and leave its loop before the native
            // queue is stopped under it.
            System.Threading.Thread.Sleep(500);
            DispatcherAPI.StopDispatcher(_comHandle);
        }

        private void CheckForData()
        {
            // One buffer is reused for every message. The event args take their own copy of the
            // text.
            StringBuilder destinationString = new StringBuilder(256);
            Reader.DispatchType dclass;
            Reader.DispatchSubSystem dtype;
            int errorValue;
            // Polls with no delay for as long as the loop runs. How fast it spins depends on how
            // long DispatcherGetData takes to return.
            while (!bDone)
            {
                if(DispatcherAPI.DispatcherGetData(_comHandle, out dclass ,
                                        out dtype, out errorValue, destinationString, 128))
                {
                    // Checked again, so a message fetched after a stop was requested is not
                    // raised.
                    if (!bDone)
                    {
                        MessageDispatchEventArgs disp = new MessageDispatchEventArgs(dclass, dtype, errorValue,destinationString);
                        // Handlers run on the worker thread. UI code has to marshal the call to
                        // its own thread.
                        if (OnMessageDispatch != null) OnMessageDispatch(this, disp);
                    }
                }
            }
        }

    }
}
