using System;
using System.Collections.Specialized;
using System.Threading;

namespace Intermec.DataCollection.RFID
{
    /// <summary>
    /// Desktop C# Thread State Monitor - CF-compatible approach with equivalent thread state behavior.
    /// This Class provides the thread synchronization mechanism required to support certain queueing
    /// requirements and serialize sequences of tag ops. 
    /// Desktop C# has the ability to directly access a thread and query its state (for WaitState).
    /// This is not available in Compact Framework. 
    /// To provide a two-phase syncronization for setIO-getIO sequences, and to provide reliable
    /// shut-down behavior, this class provides the part of thread state behavior that instantiates
    /// dependent logic on a condition (while a thread is "waiting").
    /// </summary>
    /// 
	internal class CFThreadStates : IDisposable
    {
        /// <summary>
        /// The static constructor creates both dictionaries once per process; every method below
        /// assumes they are non-null, so calling anything after the static Dispose(true) has nulled
        /// them will throw.
        /// </summary>
        static CFThreadStates()
        {
            m_EventList	= null;
            m_EventStatesList	= null;
            if (m_EventList == null)
            {
                m_EventList	= new ListDictionary();
            }

            if (m_EventStatesList == null)
            {
                m_EventStatesList	= new ListDictionary();
            }
        }


        /// <summary>
        /// Adds object to the event array list.  
        /// </summary>
        /// <param name="obj">Object to reference the event.</param>
        public static AutoResetEvent Add(object obj) 
        {
            // Add and GetEvent share the same get-or-create rule, so the first caller for a given
            // key creates its event and later callers receive that same instance.
            lock (m_EventList.SyncRoot) 
            {
                if (m_EventList.Contains (obj) == false) 
                {
                    AutoResetEvent evt	= new AutoResetEvent (false );
                    m_EventList.Add(obj, evt);
                    return evt;
                }
                else
                {
                    return (AutoResetEvent)m_EventList [obj];
                }
            }
        }

        /// <summary>
        /// Retrive event associated with object from event array list.  
        /// </summary>
        /// <param name="obj">Object to reference the event.</param>
        private static AutoResetEvent GetEvent (object obj)
        {
            lock (m_EventList.SyncRoot) 
            {
                if (m_EventList.Contains (obj) == false) 
                {
                    AutoResetEvent evt	= new AutoResetEvent (false );
                    m_EventList.Add(obj, evt);
                    return evt;
                }
                else
                {
                    return (AutoResetEvent)m_EventList [obj];
                }
            }
        }

        private static CFEventStates GetState(object obj)
        {
            lock (m_EventStatesList.SyncRoot) 
            {
                if (m_EventStatesList.Contains (obj) == false) 
                {
                    // GetState nests the event-list lock inside the states lock. Taking those two
                    // locks in the opposite order elsewhere could deadlock.
                    CFEventStates states = new CFEventStates (GetEvent(obj));
                    m_EventStatesList.Add(obj, states);
                    return states;
                }
                else
                {
                    CFEventStates ret = (CFEventStates) m_EventStatesList [obj];
                    return ret;
                }
            }
        }

        /// <summary>
        /// Doesn't actually Interrupt thread->object.  Sets State to interrupted (signalling calling thread).
        /// </summary>
        /// <param name="obj">Object to reference the event.</param>
        /// <param name="fState">state to set the thread to.</param>
        private static void SetInterrupt (object obj, bool fState)
        {
            CFConsole.WriteLine (String.Format("SetInterrupt {0}...", obj.GetHashCode()));
            lock (m_EventStatesList.SyncRoot) 
            {
                // The interrupt flag is sticky. Nothing shown ever sets it back to false, so every
                // later Wait on this key returns false at once.
                GetState(obj).IsInterrupted	= fState;
            }
            CFConsole.WriteLine (String.Format("SetInterrupt {0} end", obj.GetHashCode()));
        }

        /// <summary>
        /// Check if thread->object (CF) has been flagged as interrupted.
        /// </summary>
        /// <param name="obj">Object to reference the event.</param>
        private static bool IsInterrupted (object obj)
        {
            lock (m_EventStatesList.SyncRoot) 
            {
                return	GetState(obj).IsInterrupted;
            }
        }
        
        // Used to protect the thread states dictionary.
        private static ListDictionary m_EventStatesList;

        /// <summary>
        /// Time-base
        /// This will instigate the timeout.  This operation is expected to be invoked within the lock.
        /// </summary>
        /// <param name="TimeoutMs">Timeout - in milliseconds</param>
        public static bool StartTimeout (object obj, int TimeoutMs)
        {
            CFConsole.WriteLine (string.Format("StartTimeout {0}, {1} ms...", obj.GetHashCode(), TimeoutMs));
            lock (m_EventStatesList.SyncRoot)
            {
                CFConsole.WriteLine (String.Format ("StartTimeout {0} end", obj.GetHashCode()));
                // BeginTimeout re-arms the one-shot timer for the given number of milliseconds;
                // for example, 500 fires SignalTimeoutEvent once after 500 ms, with no repeat.
                return GetState(obj).BeginTimeout (TimeoutMs);
            }
        }

        /// <summary>
        /// Cancel timeout
        /// This will cancel the timeout.  This operation is expected to be invoked within the lock.
        /// </summary>
        /// <param name="obj">Object to reference the event.</param>
        public static bool StopTimeout (object obj)
        {
            CFConsole.WriteLine ( string.Format("StopTimeout {0}...", obj.GetHashCode()));
            lock (m_EventStatesList.SyncRoot)
            {
                CFConsole.WriteLine (String.Format ("StopTimeout {0} end", obj.GetHashCode()));
                return GetState(obj).EndTimeout();
            }
        }

        /// <summary>
        /// Is Thread Timed Out
        /// This function is called when the thread awakens due to the event/pulse.
        /// It determines if the timeout is what caused the pulse.
        /// </summary>
        /// <param name="obj">Object to reference the event.</param>
        public static bool IsTimedOut (object obj)
        {
            try
            {
                // IsTimedOut is cleared each time a timed Wait arms its timer, so it reflects
                // only the most recent timed Wait on this key.
                return GetState(obj).IsTimedOut;
            }
            catch
            {
                // The state might not exist.
                return false;
            }
        }
 
        /// <summary>Thread Wait - called to Wait on a thread for indefinite timeout.DANGER:  
        /// This DOESN'T wake up unless pulsed or there is an interrupt flag - which
        /// is handed off to this class (with Thread CF object).  
        /// </summary>
        public static bool Wait(object obj)
        {
            bool rslt	= false;
            // The caller must hold Monitor on obj before calling. Monitor.Exit throws if the lock
            // is not held, and the catch then swallows that exception.
            try
            {
                CFConsole.WriteLine(string.Format ("-Wait {0}...", obj.GetHashCode()));
                if (IsInterrupted (obj))
                {
                    // Flag says to stop....
                    CFConsole.WriteLine (string.Format("- PRE-WAIT INTERRUPT {0}", obj.GetHashCode())); 
                    return false;
                }

                AutoResetEvent evt	= GetEvent(obj);
                CFConsole.WriteLine(string.Format ("- PRE-WAIT Release lock {0}", obj.GetHashCode()));
                // The lock is released before blocking so the producer can enter lock(obj) and
                // pulse. Without this, queue() would deadlock against a waiting dequeue().
                System.Threading.Monitor.Exit(obj);                      
                CFConsole.WriteLine(string.Format ("- WAIT...{0}", obj.GetHashCode()));
                evt.WaitOne();
                CFConsole.WriteLine(string.Format ("- WAIT DONE {0}", obj.GetHashCode()));
            }
            catch (Exception ex)
            {
                CFConsole.WriteLine (string.Format("Wait(no timeout) {0} Excptn: {1}", obj.GetHashCode(), ex.Message.ToString()));
            }
            finally
            {
                // On interrupt the lock is deliberately not retaken. A caller using lock(obj) then
                // exits a monitor it no longer owns, so an interrupted caller should just return.
                if (!IsInterrupted (obj))
                {
                    CFConsole.WriteLine (string.Format("- POST-WAIT - RE-Acquiring LOCK {0}", obj.GetHashCode()));
                    System.Threading.Monitor.Enter(obj);
                    CFConsole.WriteLine (string.Format("- POST-WAIT - Lock RE-Acquired {0}", obj.GetHashCode()));
                    rslt	= true;
                }
                else
                {
                    // Since we are exiting/stopping -don't schlep.
                    CFConsole.WriteLine (string.Format("- POST-WAIT INTERRUPT - Lock NOT RE-Acquired {0}", obj.GetHashCode()));
                    rslt	= false;
                }
            }
            return rslt;
        }


        /// <summary>
        /// Waits with timeout, returns true iff some other thread pulses before timeout,
        /// fInterruptStatus is filled in with true iff it is wait done because another thread
        /// called Interrupt.
        /// </summary>
        /// <param name="obj">Object to reference the event.</param>
        /// <param name="MsTimeout">Timeout</param>
        /// <param name="fInterruptStatus">Interrupt status.</param>
        public static bool Wait (object obj, int MsTimeout, out bool fInterruptStatus)
        {
            bool ret				= false;
            fInterruptStatus		= false;
            try
            {
                CFConsole.WriteLine(string.Format("-Wait {0}, t/o:{1}...", obj.GetHashCode(), MsTimeout));
                if (IsInterrupted (obj))
                {
                    // Flag says to stop....
                    fInterruptStatus	= false;
                    CFConsole.WriteLine (string.Format("- PRE-WAIT INTERRUPT {0}, t/o", obj.GetHashCode())); 
                    return false;
                }
                AutoResetEvent evt	= GetEvent (obj);
                CFConsole.WriteLine (string.Format("- PRE-WAIT Release lock t/o {0}", obj.GetHashCode()));
                System.Threading.Monitor.Exit(obj);
                CFConsole.WriteLine(string.Format ("- WAIT...t/o {0}", obj.GetHashCode()));
                // The timer is armed only after the lock has been released. A timeout sets the
                // same event that Pulse sets, so WaitOne cannot tell which one woke it.
                StartTimeout	(obj, MsTimeout);
                evt.WaitOne();
                StopTimeout (obj);

                CFConsole.WriteLine(string.Format("- WAIT DONE t/o {0}", obj.GetHashCode()));
            }
            catch (Exception ex)
            {
                ret = false;
                CFConsole.WriteLine (string.Format("Wait(timeout) {0} Excptn: {1}", obj.GetHashCode(), ex.Message.ToString()));
            }
            finally
            {
                // A pulse that arrives after a timeout still returns false, because the timeout
                // flag wins over the pulse.
                fInterruptStatus	= IsInterrupted (obj);
                // Only process this if interrupt and timeout flags are false - otherwise leave it kaput.
                if (!fInterruptStatus && !IsTimedOut(obj))
                {
                    CFConsole.WriteLine (string.Format("- POST-WAIT - RE-Acquiring LOCK t/o {0}", obj.GetHashCode()));
                    System.Threading.Monitor.Enter(obj);
                    CFConsole.WriteLine (string.Format("- POST-WAIT - Lock RE-Acquired t/o {0}", obj.GetHashCode()));
                    ret = true;
                }
                else
                {
                    // Since we are exiting/stopping -don't schlep.
                    CFConsole.WriteLine (string.Format("- POST-WAIT INTERRUPT - Lock NOT RE-Acquired t/o {0}", obj.GetHashCode()));
                    ret = false;
                }
            }
            return ret;
        }

        /// <summary>
        /// Wakes up thread from waiting.
        /// </summary>
        /// <param name="obj">Object to reference the event.</param>
        public static void Pulse (object obj)
        {
            CFConsole.WriteLine (String.Format("Pulse {0}...", obj.GetHashCode()));
            // An AutoResetEvent stays signalled until one waiter consumes it. A pulse with no
            // waiter is therefore remembered, and several pulses collapse into one.
            GetEvent(obj).Set();
            CFConsole.WriteLine (String.Format("Pulse {0} end", obj.GetHashCode()));
        }

        /// <summary>
        /// This interrupts a thread in wait 
        /// (SETS THE FLAG)
        /// </summary>
        /// <param name="obj">Object to reference the event.</param>
        public static void Interrupt (object obj)
        {
            // The flag is set before pulsing so the woken waiter sees it in its finally block and
            // does not reacquire the lock.
            SetInterrupt (obj, true);
            Pulse (obj);
        }
    
        /// <summary>
        /// Class that holds all states for thread events.
        /// </summary>
        private class CFEventStates 
        {
            public  bool	IsInterrupted	= false;        // Flag: This Thread Wait Has Been Interrupted  
            public	bool    IsTimedOut		= false;		// Flag: This Thread Wait Has Been Timed Out                      

            private Timer   Timeout			= null;
            
            public CFEventStates (AutoResetEvent evt)
            {
                if (evt == null)
                {
                    throw new ArgumentNullException("evt", "CFEventStates: 'evt' cannot be null!");
                }

                // Setup to initalize Timer once.
                TimerCallback cb		= new TimerCallback (SignalTimeoutEvent);
                // A due time and period of -1 create the timer disarmed, and the event is passed
                // as its state for the callback.
                Timeout					= new Timer (cb, evt, -1, -1);
            }

            public bool BeginTimeout (int TimeoutMs)
            {
                IsTimedOut = false;
                if (Timeout != null)
                {
                    Timeout.Change (TimeoutMs, -1);
                    return true;
                }
                return false;
            }

            public bool EndTimeout ()
            {
                if (Timeout != null)
                {
                    Timeout.Change (-1, -1);
                    return true;
                }
                return false;
            }

            /// <summary>
            /// This runs on a timer thread without any lock; it writes the flag and then sets the
            /// shared event.
            /// </summary>
            public void SignalTimeoutEvent (object stateInfo)
            {
                try
                {
                    CFConsole.WriteLine (String.Format("SignalTimeoutEvent {0}...", stateInfo.GetHashCode()));
                    AutoResetEvent evt = (AutoResetEvent)stateInfo;
                    IsTimedOut		= true;
                    evt.Set();
                }
                catch (Exception ex)
                {
                    CFConsole.WriteLine (String.Format("SignalTimeoutEvent {0} excpt: {1}", stateInfo.GetHashCode(), ex.Message.ToString()));
                }
                CFConsole.WriteLine (String.Format("SignalTimeoutEvent {0} end", stateInfo.GetHashCode()));
            }
            
            #region IDisposable Members
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
            protected virtual void Dispose(bool fDisposing)
            {
                if (fDisposing)
                {
                    // Free Timer:
                    if (Timeout != null) 
                    {
                        Timeout.Dispose ();
                        Timeout = null;
                    }
                }
            }
            #endregion
        }  // end instance class

        // Used to protect the thread events dictionary.
        private static ListDictionary	m_EventList;
       
        #region IDisposable Members

        /// <summary>
        /// Once the lists are nulled here, any later use of this class, including the static
        /// helpers, throws NullReferenceException.
        /// </summary>
        protected static void Dispose(bool fDisposing)
        {
            if (fDisposing)
            {
            // Free all events.
                if (m_EventList != null) 
                {
                    lock (m_EventList.SyncRoot) 
                    {
                        foreach(System.Collections.DictionaryEntry entry in m_EventList ) 
                        {
                            AutoResetEvent evt	= (AutoResetEvent) entry.Value;
                            if (evt != null) 
                                evt.Close ();
                        }
                        m_EventList.Clear ();
                        m_EventList = null;
                    }
                }
                if (m_EventStatesList != null)
                {
                    lock (m_EventStatesList.SyncRoot) 
                    {
                        m_EventStatesList.Clear();
                        m_EventStatesList	= null;
                    }
                }
            }
        }

        public void Dispose()
        {
            try 
            {
                Dispose(true);
                GC.SuppressFinalize (this);
            }
            catch {}
        }

        #endregion
        
        ~CFThreadStates()
        {
            Dispose(false);
        }
    }
}
