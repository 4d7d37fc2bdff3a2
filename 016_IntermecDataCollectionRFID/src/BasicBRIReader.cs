/*
 * Wraps a BRI-protocol RFID reader that is reached over TCP, a serial port or IrDA, and offers a
 * blocking command/response API plus events. Open parses a URI into ConnectionInfo and opens the
 * matching IReaderConnection. It then starts a read thread and an event thread, waits for each to
 * report itself alive, and runs the per-protocol setup commands. Every command path takes
 * lock(this), primes the shared ResponseBuffer, sends the bytes plus an end-of-command marker and
 * blocks until a response or a timeout. fireAsyncEvent routes the event parked in TmpEventPark to
 * the subscribed handlers by type. reopen and Close coordinate through conn and connInfo under the
 * same lock.
 */
using System;
using Intermec.Device;
using System.Windows.Forms;
using System.Threading;
using System.Net.Sockets;
using System.Net.IrDA;

namespace Intermec.DataCollection.RFID
{
    /// <summary>
    /// Implements IBasicRFIDReader. One instance holds at most one connection at a time, because
    /// Open throws -51 while conn is still set.
    /// </summary>
    public class BasicBRIReader : IBasicRFIDReader
    {

        /// <summary>
        /// Protocol codes that parseURI stores in ConnectionInfo.iProtocolType. PROTOCOL_UNKNOWN
        /// stays in place when the URI names a scheme that parseURI does not recognize.
        /// </summary>
        protected internal const int PROTOCOL_UNKNOWN = 0;
        protected internal const int PROTOCOL_TCP = 1;
        protected internal const int PROTOCOL_SERIAL = 2;
        protected internal const int PROTOCOL_IRDA = 3;

        // ***************************
        // Classes for OEM application
        // ***************************
        /// <summary>
        /// Connection information of the RFID reader
        /// </summary>
        protected internal class ConnectionInfo
        {
            /// <summary>
            /// Every new ConnectionInfo starts with an unknown protocol until parseURI assigns one.
            /// </summary>
            private void InitBlock()
            {
                iProtocolType = PROTOCOL_UNKNOWN;
            }
            /// <summary>
            /// Open creates a fresh instance for each connection attempt, and Close sets connInfo
            /// back to null. A null connInfo is also the signal that ends reopen's retry loop.
            /// </summary>
            public ConnectionInfo(BasicBRIReader enclosingInstance)
            {
                this.enclosingInstance = enclosingInstance;
                this.InitBlock();
            }

            // attributes of connection information
            internal protected int iProtocolType;
            /// <summary>
            /// Only TCP URIs fill in the port; serial and IrDA keep 0.
            /// </summary>
            internal protected int iPortNumber = 0;
            /// <summary>
            /// Holds the host for TCP, the port name for serial and the device name for IrDA. It
            /// stays null for the DIRECTIRDA form.
            /// </summary>
            internal protected string sAddress = null;
            protected internal string sReaderID = null;

            private BasicBRIReader enclosingInstance;
            public BasicBRIReader Enclosing_Instance
            {
                get
                {
                    return enclosingInstance;
                }

            }
        }

        /// <summary>
        /// Logger options by the OEM application
        /// </summary>
        public class LoggerOptions
        {
            /// <summary>
            /// Levels rise in severity. The reader compares WARNING &gt;= logger.TraceSeverity, so
            /// a console warning is printed only when the logger's level is DEBUG, INFO or WARNING.
            /// </summary>
            public enum TraceSeverityLevels
            {
                DEBUG = 1,
                INFO = 2,
                WARNING = 3,
                ERROR = 4
            }

            public bool LogEnable;
            public bool IDEConsoleEnable;
            public string LogFilePath;
            public bool ShowNonPrintableChars;
            public bool TimeStampEnable;
            public long MaxFileSize;
            public TraceSeverityLevels TraceSeverity;
            public string ReservedOptions;

            /// <summary>
            /// These defaults apply when the application passes an instance it has not changed.
            /// Constructors that receive null never create this class, and LogOptions supplies its
            /// own defaults instead.
            /// </summary>
            public LoggerOptions()
            {
                LogEnable = true;
                IDEConsoleEnable = false;
                LogFilePath = null;    // when this value is null, it will use default path and filename
                ShowNonPrintableChars = true;
                TimeStampEnable = false;
                // Gives 131072 (128 × 1024), parsed from a string at run time.
                MaxFileSize = Convert.ToInt64("131072");
                TraceSeverity = TraceSeverityLevels.ERROR;
                ReservedOptions = null;
            }

            /// <summary>
            /// Copies every option except TraceSeverity, which createLogger applies to the
            /// FileLogger separately after building it.
            /// </summary>
            internal LogOptions.LogOptionsFromApp ToLogOptions()
            {
                LogOptions.LogOptionsFromApp opts = new LogOptions.LogOptionsFromApp();
                opts.LogEnable = LogEnable;
                opts.IDEConsoleEnable = IDEConsoleEnable;
                opts.LogFilePath = LogFilePath;
                opts.ShowNonPrintableChars = ShowNonPrintableChars;
                opts.TimeStampEnable = TimeStampEnable;
                opts.MaxFileSize = MaxFileSize;
                opts.ReservedOptions = ReservedOptions;
                return opts;
            }
        }

        // event handler
        public event DCE_EventHandler EventHandlerDCE = null;
        public event CenterTrigger_EventHandler EventHandlerCenterTrigger = null;
        public event Radio_EventHandler EventHandlerRadio = null;
        public event GPIO_EventHandler EventHandlerGPIO = null;
        public event Tag_EventHandler EventHandlerTag = null;
        /// <summary>
        /// Overflow is kept apart from the other five events. EventHandlerCount does not count it,
        /// and it is raised through DispatchOverflowHandler rather than fireAsyncEvent.
        /// </summary>
        public event Overflow_EventHandler EventHandlerOverflow = null;
        /// <summary>
        /// Carries the argument from DispatchOverflowHandler to DispatchOverflowEvent, because the
        /// EventHandler delegate passed to Control.Invoke gets no arguments from this code. It is
        /// cleared after each dispatch.
        /// </summary>
        private EVT_Overflow_EventArgs OverflowArgsPark = null;

        /// <summary>
        /// Returns false without building anything when no overflow handler is subscribed, and true
        /// once the handler has run. With an owner control the handler runs on that control's
        /// thread through a blocking Invoke; without one it runs on the calling thread.
        /// </summary>
        internal bool DispatchOverflowHandler(int aExcessEventType)
        {
            if (EventHandlerOverflow == null)
            {
                return false;
            }
            OverflowArgsPark = new EVT_Overflow_EventArgs(aExcessEventType);
            if (OwnerCtrl == null)
            {
                DispatchOverflowEvent(this, OverflowArgsPark);
            }
            else
            {
                OwnerCtrl.Invoke(new System.EventHandler(DispatchOverflowEvent));
            }
            return true;
        }

        /// <summary>
        /// Both parameters are ignored. The sender passed on is this reader, and the arguments come
        /// from OverflowArgsPark.
        /// </summary>
        private void DispatchOverflowEvent(object dummySender, System.EventArgs dummyArgs)
        {
            EventHandlerOverflow(this, OverflowArgsPark);
            OverflowArgsPark = null;
        }
        
        
        /// <summary>
        /// EvtCountSync guards this flag together with the queue flush in StopEventFlow.
        /// </summary>
        private bool m_EventFlowEnabled = true;
        /// <summary>
        /// Counts the subscribed handlers among Tag, DCE, GPIO, Radio and CenterTrigger, giving 0
        /// to 5. For example, Tag plus DCE gives 2, and an overflow subscriber adds nothing. While
        /// event flow is stopped it reports 0 whatever is subscribed.
        /// </summary>
        internal int EventHandlerCount
        {
            get
            {
                int retVal;
                lock (EvtCountSync)
                {
                    if (!m_EventFlowEnabled)
                        return 0;
                               
                    retVal = 
                     ((EventHandlerTag == null)?0:1)
                    + ((EventHandlerDCE == null)?0:1)
                    + ((EventHandlerGPIO == null)?0:1)
                    + ((EventHandlerRadio == null)?0:1)
                    + ((EventHandlerCenterTrigger == null)?0:1);
                }
              
                return retVal;
            }
        }

        private object EvtCountSync = new object();
        /// <summary>
        /// Clears the flag and flushes the queue inside one lock, so EventHandlerCount sees both
        /// changes as a single step.
        /// </summary>
        private void StopEventFlow()
        {
            lock (EvtCountSync)
            {
                m_EventFlowEnabled = false;
                // flush queue
                eventQueue.Flush();
            }
        }
        private void StartEventFlow()
        {
            lock (EvtCountSync)
            {
                m_EventFlowEnabled = true;
            }
        }
    
        /// <summary>
        /// Lower bound for the read buffer size that the sized constructors accept.
        /// </summary>
        private static readonly int MINIMAL_READ_BUFFER_SIZE = 5000;
        /// <summary>
        /// SetMessageFormat accepts only BRI, so these fields hold MSG_FORMAT_BRI unless a subclass
        /// writes them. Close selects its protocol-specific shutdown only when the command format
        /// is BRI.
        /// </summary>
        protected internal int m_CommandFormat = IBasicRFIDReader_Fields.MSG_FORMAT_BRI;
        protected internal int m_ResponseFormat = IBasicRFIDReader_Fields.MSG_FORMAT_BRI;

        protected internal int m_DefaultTCPPort;
        protected internal int m_DefaultResponseTimeout;
        protected internal int m_ReadBufferSize;

        /// <summary>
        /// Connection to a reader
        /// </summary>
        protected internal ConnectionInfo connInfo = null;
        /// <summary>
        /// UI control used to marshal overflow handler calls with Invoke, and the thread on which
        /// Close pumps messages. It may be null, in which case overflow handlers run on the
        /// dispatching thread and Close joins the event thread plainly.
        /// </summary>
        internal Control OwnerCtrl;

        /// <summary>
        /// Event Handling
        /// </summary>
        private static readonly int MINIMAL_EVENT_QUEUE_SIZE = 50;
        /// <summary>
        /// Floor for every response timeout. Both Execute overloads that take a timeout, and the
        /// DefaultResponseTimeout setter, raise smaller values to it.
        /// </summary>
        private static readonly int MINIMAL_RESPONSE_TIMEOUT = 10000;

        /// <summary>
        /// Stays 50 unless the four-argument constructor receives a larger size.
        /// </summary>
        protected int m_EventQueueSize = 50;

        /// <summary>
        /// Null when no connection is open. Open, the Execute overloads, reopen and Close all test
        /// it. reopen nulls it while reconnecting, so Execute fails with -63 in the meantime.
        /// </summary>
        internal IReaderConnection conn = null;
        internal Logger logger = null;
        internal string sLogFileName = null;
        internal bool fUnixEOL = false;
        /// <summary>
        /// Single response slot shared by every command method. lock(this) keeps one command
        /// outstanding at a time, so a reply cannot reach the wrong caller.
        /// </summary>
        internal ResponseBuffer responseBuffer = null;
        internal EventQueue eventQueue = null;
        internal ReadProcessor readProcessor = null;
        internal EventProcessor eventProcessor = null;

        /// <summary>
        /// When true, GPIO events and type-21 events re-arm the reader with NEXTTRIGGER_COMMAND.
        /// Open turns it off for IrDA.
        /// </summary>
        internal bool m_fAutoPollTriggerEvents = true;
        internal CenterTrigger centerTrigger = null;
        /// <summary>
        /// Event waiting for fireAsyncEvent, which receives no reader event through its own
        /// parameters.
        /// </summary>
        internal BasicReaderEvent TmpEventPark;

        /// <summary>
        /// Set through ReadThreadStatus and EventThreadStatus. Open clears each flag before
        /// starting the thread and polls until it turns true.
        /// </summary>
        private bool readThreadAlive = false;
        private bool EventThreadAlive = false;

        /// <summary>
        /// Scratch buffer of 1000 bytes for replies whose content is never read, such as the setup
        /// commands and NEXTTRIGGER. Each use sits inside a method that takes lock(this).
        /// </summary>
        private byte[] nominalResponse;
        /// <summary>
        /// BRI setup strings. initReader sends CHKSUM_OFF, TTY_ON and ECHO_OFF for serial and IrDA,
        /// and Close sends CHKSUM_OFF plus ECHO_ON before shutting a serial connection.
        /// </summary>
        private static readonly byte[] CHKSUM_OFF = SupportClass.ToByteArray("ATTRIB CHKSUM=OFFC9");
        private static readonly byte[] ECHO_OFF = SupportClass.ToByteArray("ATTRIB ECHO=OFF");
        private static readonly byte[] TTY_ON = SupportClass.ToByteArray("ATTRIB TTY=ON");
        private static readonly byte[] ECHO_ON = SupportClass.ToByteArray("ATTRIB ECHO=ON");
        // ============ Constructors ===============

        // Constructor with default arguments

        private void InitBlock(Control OwnerCaller)
        {
            // Every constructor calls this first, so these defaults are in place before any size
            // argument overrides m_ReadBufferSize.
            OwnerCtrl = OwnerCaller;
            // 2189 is also the port of the default URI that parseURI uses when Open receives null.
            m_DefaultTCPPort = 2189;
            m_DefaultResponseTimeout = 10000;
            m_ReadBufferSize = 10000;
            nominalResponse = new byte[1000];
        }


        internal virtual bool ReadThreadStatus
        {
            get
            {
                return readThreadAlive;
            }

            set
            {
                readThreadAlive = value;
            }

        }

        internal virtual bool EventThreadStatus
        {
            get
            {
                return EventThreadAlive;
            }

            set
            {
                EventThreadAlive = value;
            }

        }

        private string LogFilename
        {
            get
            {
                return sLogFileName;
            }

        }

        /// <summary>
        /// Passes null logger options, so logging falls back to the defaults of LogOptions.
        /// </summary>
        public BasicBRIReader(Control OwnerCaller)
            : this(OwnerCaller, (LoggerOptions)null)
        {
        }

        /// <summary>
        /// Builds the logger and the response buffer only; no connection is made until Open.
        /// </summary>
        public BasicBRIReader(Control OwnerCaller, LoggerOptions aOpts)
        {
            // the UI control (usually the main form) that this reader is associated with - used to call Invoke()
            InitBlock(OwnerCaller);
            initialize(aOpts);
        }

        // Constructor with given read buffer size 
        public BasicBRIReader(Control OwnerCaller, int aReadBufferSize)
            : this(OwnerCaller, aReadBufferSize, (LoggerOptions)null)
        {
        }
        public BasicBRIReader(Control OwnerCaller, int aReadBufferSize, LoggerOptions aOpts)
        {
            // the UI control (usually the main form) that this reader is associated with - used to call Invoke()
            InitBlock(OwnerCaller);
            // Sizes at or below 5000 are raised to 5000. For example, 4096 gives 5000, 5000 gives
            // 5000, and 8192 is kept.
            if (aReadBufferSize > MINIMAL_READ_BUFFER_SIZE)
            {
                m_ReadBufferSize = aReadBufferSize;
            }
            else
            {
                m_ReadBufferSize = (int)MINIMAL_READ_BUFFER_SIZE;
            }
            initialize(aOpts);
        }

        // Constructor with given read buffer size and event queue size
        public BasicBRIReader(Control OwnerCaller, int aReadBufferSize, int aEventQueueSize)
            : this(OwnerCaller, aReadBufferSize, aEventQueueSize, null)
        {
        }
        /// <summary>
        /// Applies the same floor to the read buffer and a floor of 50 to the event queue. An event
        /// queue size of 20 or 50 becomes 50, while 100 is kept.
        /// </summary>
        public BasicBRIReader(Control OwnerCaller, int aReadBufferSize, int aEventQueueSize, LoggerOptions aOpts)
        {
            // the UI control (usually the main form) that this reader is associated with - used to call Invoke()
            InitBlock(OwnerCaller);
            if (aReadBufferSize > MINIMAL_READ_BUFFER_SIZE)
            {
                m_ReadBufferSize = aReadBufferSize;
            }
            else
            {
                m_ReadBufferSize = (int)MINIMAL_READ_BUFFER_SIZE;
            }
            if (aEventQueueSize > MINIMAL_EVENT_QUEUE_SIZE)
            {
                m_EventQueueSize = aEventQueueSize;
            }
            else
            {
                m_EventQueueSize = (int)MINIMAL_EVENT_QUEUE_SIZE;
            }
            initialize(aOpts);
        }

        // ===================================================
        // overridding IBasicRFIDReader interface
        // ===================================================
        public virtual void Open()
        {
            Open((string)null);
        }

        /// <summary>
        /// The order of steps matters. initReader and RFIDCenterButtonEnable issue commands that
        /// throw -52 until the read thread is alive, so the connection and read thread come first.
        /// The event thread starts after initReader, and the center-button command comes last.
        /// </summary>
        public virtual void Open(string aReaderURI)
        {
        
            // Throws -51 while a connection object already exists.
            if (conn != null)
            {
                throw new BasicReaderException(-51);

        
            }

    
            // Replaces any previous connection info. parseURI throws -61 for a malformed URI
            // before any connection object is created.
            connInfo = new ConnectionInfo(this);

            parseURI(aReaderURI);

            switch (connInfo.iProtocolType)
            {
                case PROTOCOL_TCP:
                case PROTOCOL_SERIAL:
                    if (PROTOCOL_TCP == connInfo.iProtocolType)
                        conn = new TCPReaderConnection(connInfo.sAddress, connInfo.iPortNumber, logger);
                    else
                        conn = new SerialReaderConnection(connInfo.sAddress, logger);
                    // A connection that fails to open is dropped, so a later Open can try again.
                    try
                    {
                        conn.open();
                    }
                    catch
                    {
                        try { conn.close(); } catch { }
                        conn = null;
                        throw;
                    }
                    break;
                case PROTOCOL_IRDA:
                    // IrDA turns off automatic trigger re-arming before it connects.
                    m_fAutoPollTriggerEvents = false;
                    conn = new IrDAReaderConnection(null, null, logger);
                    conn.open();
                    // Sends CR LF and waits, with a limit of 1500, for the BRI success reply. The
                    // link counts as usable only if the reader answers.
                    if (!((IrDAReaderConnection)conn).handshake(SupportClass.ToString(BRIConstants.CARRIAGE_RETURN)
                        + SupportClass.ToString(BRIConstants.LINE_FEED), SupportClass.ToString(BRIConstants.BRI_COMMAND_SUCCESS),
                        1500))
                    {
                        // The connection is closed only when a physical link is up. conn is
                        // cleared either way, so a later Open can succeed.
                        if (conn.IsPhyConnected())
                        {
                            conn.close();
                        }
                        conn = null;
                        throw new BasicReaderException(-53);
                    }

                    break;
            }

            // The queue and both processors are created anew on each Open and receive this reader.
            eventQueue = new EventQueue(this);
            eventProcessor = new EventProcessor(this);

            // start Read Thread
            readProcessor = new ReadProcessor(this);
            // Cleared before start, so the poll below sees only the new thread's report.
            ReadThreadStatus = false;
            readProcessor.start();

            try
            {
                // Polls up to 1000 times, 10 ms apart, about 10 s, then throws -45. Example: if
                // the flag turns true after the third sleep, the loop stops with retries at 997,
                // because the decrement is skipped once the flag is true. The trace then reports
                // (1000-997)*10 = 30 ms.
                int retries = 1000;
                while (!ReadThreadStatus && retries-- > 0)
                {
                    System.Threading.Thread.Sleep(10);
                }
                if (!ReadThreadStatus)
                {
                    throw new BasicReaderException(-45);
                }
                logger.logTrace("Read Thread startup time = " + ((1000 - retries) * 10) + "ms", LoggerOptions.TraceSeverityLevels.DEBUG);
            }
            catch (Exception e)
            {
                // Prints the stack trace to the console error stream and rethrows.
                SupportClass.WriteStackTrace(e, CFConsole.Error);
                throw e;
            }

            // Runs the protocol-specific setup commands, which need the read thread just confirmed
            // alive.
            initReader();

            // start Event Thread
            EventThreadStatus = false;
            // Uses the same 10 s poll as the read thread, failing with -44.
            eventProcessor.start();
            try
            {
                int retries = 1000;
                while (!EventThreadStatus && retries-- > 0)
                {
                    System.Threading.Thread.Sleep(10);
                }
                if (!EventThreadStatus)
                {
                    throw new BasicReaderException(-44);
                }
                logger.logTrace("Event Thread startup time = " + ((1000 - retries) * 10) + "ms", LoggerOptions.TraceSeverityLevels.DEBUG);
            }
            catch (Exception e)
            {
                SupportClass.WriteStackTrace(e, CFConsole.Error);
                throw e;
            }

            // Enable the center trigger to generate an DCE event for center trigger signaling
            RFIDCenterButtonEnable();
            // The result of RFIDCenterButtonEnable above is discarded. A CenterTrigger helper is
            // created only for IrDA, and Close disposes it.
            if (PROTOCOL_IRDA == connInfo.iProtocolType)
            {
                centerTrigger = new CenterTrigger(this);
            }
        }
        public virtual void Close()
        {
            // The event thread is stopped before the lock is taken, so an event being dispatched
            // can still use the lock or the UI thread. The rest of Close holds the same lock as
            // Execute and reopen. It cannot interleave with a command in flight or with reconnect
            // steps.
            if (eventProcessor != null)
            {
                // Asks the event thread to finish; the join below waits for it.
                eventProcessor.stop();
                // On the UI thread, a plain Join could deadlock against a handler that is blocked
                // in OwnerCtrl.Invoke. So it waits in 10 ms slices and pumps messages with
                // Application.DoEvents between them.
                if (OwnerCtrl != null && !OwnerCtrl.InvokeRequired)
                {
                    while (!eventProcessor.myThread.Instance.Join(10))
                    {
                        Application.DoEvents();
                    }
                }
                else
                {
                    // Off the UI thread, or with no owner control, a blocking Join is used.
                    eventProcessor.myThread.Join();
                }
                eventProcessor = null;
            }
            lock (this)
            {
                try
                {
                    if (readProcessor != null)
                    {
                        // Signals the read thread to stop. The IrDA and TCP branches below then
                        // wait for it to wind down before closing conn.
                        readProcessor.stop();
                        // writing "ATTRIB CHKSUM=OFFC9" and "ECHO=ON" to RFIDReader to clean RFIDReader's channel
                        // before ending the application
                        if (IBasicRFIDReader_Fields.MSG_FORMAT_BRI == GetCommandFormat() && PROTOCOL_SERIAL == connInfo.iProtocolType)
                        {
                            if (conn != null)
                            {
                                // These sends happen after readProcessor.stop, so no reply is
                                // awaited. The 1.5 s sleep gives the reader time to take them
                                // before the port closes.
                                conn.send(CHKSUM_OFF);
                                conn.send(BRIConstants.EOF);
                                conn.send(ECHO_ON);
                                conn.send(BRIConstants.EOF);
                                try
                                {
                                    System.Threading.Thread.Sleep(1500);
                                    conn.close();
                                    conn = null;
                                }
                                catch (Exception e)
                                {
                                    SupportClass.WriteStackTrace(e, CFConsole.Error);
                                }
                            }

                        }
                        else if (IBasicRFIDReader_Fields.MSG_FORMAT_BRI == GetCommandFormat() && PROTOCOL_IRDA == connInfo.iProtocolType)
                        {
                            if (conn != null)
                            {
                                try
                                {
                                    ((IrDAReaderConnection)conn).AbortReceive = true;
                                    // Waits up to 12 x 250 ms = 3 s for the IrDA link to drop
                                    // while the read thread is still alive. It then waits up to 8
                                    // x 250 ms = 2 s more for the read thread alone before
                                    // closing.
                                    int retry = 12;
                                    // to wait until 3 secs to lose connection in IrDA 
                                    while (conn.IsPhyConnected() && ReadThreadStatus && retry-- > 0)
                                    {
                                        System.Threading.Thread.Sleep(250);
                                    }
                                    retry = 8;
                                    while (ReadThreadStatus && retry-- > 0)
                                    {
                                        System.Threading.Thread.Sleep(250);
                                    }
                                    try
                                    {
                                        conn.close();
                                        conn = null;
                                    }
                                    catch { }

                                    // The helper is disposed after the connection closes, followed
                                    // by a 200 ms pause before the reference is dropped.
                                    if (centerTrigger != null)
                                    {
                                        centerTrigger.Dispose();
                                        Thread.Sleep(200);
                                        centerTrigger = null;
                                    }

                                }
                                catch (Exception e)
                                {
                                    SupportClass.WriteStackTrace(e, CFConsole.Error);
                                }
                            }

                        }
                        else if (IBasicRFIDReader_Fields.MSG_FORMAT_BRI == GetCommandFormat() && PROTOCOL_TCP == connInfo.iProtocolType)
                        {
                            try
                            {
                                // to wait until 1 sec to lose connection in TCP
                                int retries = 4;
                                // Waits up to 4 x 250 ms = 1 s for the read thread to exit before
                                // the socket is closed.
                                while (ReadThreadStatus && retries-- > 0)
                                {
                                    System.Threading.Thread.Sleep(250);
                                }
                                try
                                {
                                    if (conn != null)
                                    {
                                        conn.close();
                                        conn = null;
                                    }
                                }
                                catch (Exception ce)
                                {
                                    // A close failure is logged rather than thrown, so
                                    // centerTrigger is still disposed.
                                    logger.logTrace("BasicBRIReader - Close TCP connection exception: " + ce.Message, LoggerOptions.TraceSeverityLevels.ERROR);
                                }

                                if (centerTrigger != null)
                                {
                                    centerTrigger.Dispose();
                                    Thread.Sleep(200);
                                    centerTrigger = null;
                                }
                            }
                            catch (Exception e)
                            {
                                SupportClass.WriteStackTrace(e, CFConsole.Error);
                            }
                        }
                    }

                }
                finally
                {
                    // Runs even when a branch throws. A null connInfo stops reopen's retry loop at
                    // its next check.
                    connInfo = null;
                }
            }
        }

        /// <summary>
        /// Asks the reader to report the center button as DCE events. Returns true only when
        /// connected and when the reply contains no "ERR". Any exception, such as a
        /// BasicReaderException from Execute, yields false.
        /// </summary>
        private bool RFIDCenterButtonEnable()
        {
            bool ret = false;
            try
            {
                if (IsConnected)
                {
                    string retValues = Execute("DCE BUTTON CENTER=ON");
                    if (-1 == retValues.IndexOf("ERR"))
                    {
                        ret = true;
                    }
                }
            }
            catch
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// lock(this) is re-entrant for the same thread, so taking it here and again in the
        /// overload below does not block.
        /// </summary>
        public virtual string Execute(string aCmdStr)
        {
            string sResponse;
            lock (this)
            {
                sResponse = Execute(aCmdStr, m_DefaultResponseTimeout);
            }

            return sResponse;
        }

        /// <summary>
        /// Returns the text response. Checks run in order: a null command throws -10, no connection
        /// -63, and a read thread that is not alive -52. A timeout below 10000 is raised to it, so
        /// 2500 becomes 10000. The buffer is primed before sending, so a reply that arrives right
        /// after the send is captured.
        /// </summary>
        public virtual string Execute(string aCmdStr, int aResponseTimeout)
        {
            string sResponse;
            lock (this)
            {

                if (aCmdStr == null)
                {
                    throw new BasicReaderException(-10);
                }
                if (conn == null)
                {

                    throw new BasicReaderException(-63);
                }
                if (!readThreadAlive)
                {

                    throw new BasicReaderException(-52);

                }

                if (aResponseTimeout < MINIMAL_RESPONSE_TIMEOUT)
                {
                    aResponseTimeout = MINIMAL_RESPONSE_TIMEOUT;
                }
                responseBuffer.prepareResponse(null);
                conn.send(SupportClass.ToByteArray(aCmdStr));
                conn.send(BRIConstants.EOF);
                responseBuffer.waitResponse(aResponseTimeout);
                // An error recorded by the response buffer is rethrown with the same error code.
                if (responseBuffer.hasError)
                {
                    throw (new BasicReaderException(responseBuffer.brException.ErrorCode));
                }

                sResponse = responseBuffer.ResponseMessage;
            }

            return sResponse;
        }

        public virtual int Execute(byte[] aCmdBuffer, byte[] aResponseBuffer)
        {
            int responseLen;
            lock (this)
            {
                responseLen = Execute(aCmdBuffer, aResponseBuffer, m_DefaultResponseTimeout);
            }

            return responseLen;
        }

        /// <summary>
        /// Byte form: the caller's buffer is handed to prepareResponse, and the length from
        /// waitResponse is returned. On top of the string form's checks, a reply equal to
        /// DCE_TIMEOUT becomes -55 and one equal to DCE_BUSY becomes -56. A reply for which
        /// SubCompare matches DCE_UNAVAILABLE becomes -57.
        /// </summary>
        public virtual int Execute(byte[] aCmdBuffer, byte[] aResponseBuffer, int aResponseTimeout)
        {
            int responseLen;
            lock (this)
            {

                if ((aCmdBuffer == null) || (aResponseBuffer == null))
                {
                    throw new BasicReaderException(-10);
                }

                if (conn == null)
                {
                    throw new BasicReaderException(-63);
                }

                if (!readThreadAlive)
                {
                    throw new BasicReaderException(-52);
                }

                if (aResponseTimeout < MINIMAL_RESPONSE_TIMEOUT)
                {
                    aResponseTimeout = MINIMAL_RESPONSE_TIMEOUT;
                }
                responseBuffer.prepareResponse(aResponseBuffer);
                conn.send(aCmdBuffer);
                conn.send(BRIConstants.EOF);
                responseLen = responseBuffer.waitResponse(aResponseTimeout);
                if (responseBuffer.hasError)
                {
                    throw (new BasicReaderException(responseBuffer.brException.ErrorCode));
                }

                // A result of 0 from compare or SubCompare is treated as a match.
                if (ResponseBuffer.compare(aResponseBuffer, responseLen, BRIConstants.DCE_TIMEOUT) == 0)
                {
                    throw (new BasicReaderException(-55));
                }

                if (ResponseBuffer.compare(aResponseBuffer, responseLen, BRIConstants.DCE_BUSY) == 0)
                {
                    throw (new BasicReaderException(-56));
                }

                if (ResponseBuffer.SubCompare(aResponseBuffer, responseLen, BRIConstants.DCE_UNAVAILABLE) == 0)
                {
                    throw (new BasicReaderException(-57));
                }
            }
            return responseLen;
        }

        /// <summary>
        /// Used by the Execute overloads without a timeout, by readyForNextTriggerEvent and by the
        /// setup helpers. The setter raises values below 10000 to 10000 and has no upper bound.
        /// </summary>
        public int DefaultResponseTimeout
        {
            get
            {
                return m_DefaultResponseTimeout;

            }

            set
            {
                if (value < MINIMAL_RESPONSE_TIMEOUT)
                {
                    m_DefaultResponseTimeout = MINIMAL_RESPONSE_TIMEOUT;

                }
                else
                {

                    m_DefaultResponseTimeout = value;

                }
            }
        }

        public virtual int GetCommandFormat()
        {
            return m_CommandFormat;
        }

        public virtual int GetResponseFormat()
        {
            return m_ResponseFormat;
        }

        public int CommandFormat
        {
            get
            {
                return m_CommandFormat;
            }

        }

        public int ResponseFormat
        {
            get
            {
                return m_ResponseFormat;
            }

        }

        public int DefaultTCPPort
        {
            get
            {
                return m_DefaultTCPPort;

            }

        }
        /// <summary>
        /// Accepts only BRI for both formats and otherwise throws -62. Nothing is stored, because
        /// the format fields already hold BRI.
        /// </summary>
        public virtual void SetMessageFormat(int aCmdFormat, int aRespFormat)
        {
            if (aCmdFormat != IBasicRFIDReader_Fields.MSG_FORMAT_BRI || aRespFormat != IBasicRFIDReader_Fields.MSG_FORMAT_BRI)
            {
                throw new BasicReaderException(-62);
            }
        }

        public virtual int ReadBufferSize
        {
            get
            {
                return m_ReadBufferSize;

            }

        }

        public virtual int EventQueueSize
        {
            get
            {
                return m_EventQueueSize;

            }

        }

        /// <summary>
        /// Enabling sends NEXTTRIGGER at once when connected, because fireAsyncEvent does not
        /// re-arm the reader while polling is off. Disabling only clears the flag.
        /// </summary>
        public void SetAutoPollTriggerEvents(bool fEnabled)
        {
            m_fAutoPollTriggerEvents = fEnabled;
            if (fEnabled)
            {
                readyForNextTriggerEvent();
            }
        }

        // reopen is called by the read/event thread when they encounter an IO error on
        // the stream - in this case the connection is closed and the thread needs
        // to hang around until the reader comes back on-line
        internal virtual IReaderConnection reopen()
        {
            // Phase one, under the lock, closes and parks the current connection. If conn is
            // already null, as after Close or while another thread is reconnecting, it returns
            // null at once, so only one caller runs the retry loop.
            IReaderConnection connSaved = null;
            lock (this)
            {
                try
                {
                    if (conn != null)
                    {
                        connSaved = conn;
                        conn.close();
                        conn = null;
                    }
                }
                catch (Exception e)
                {
                    // Warnings go to the console only when the logger's level is DEBUG, INFO or
                    // WARNING.
                    if (LoggerOptions.TraceSeverityLevels.WARNING >= logger.TraceSeverity)
                    {
                        CFConsole.Out.WriteLine("\nBasicBRIReader - reopen() closing connection error, " + e.Message);
                    }

                }
                if (connSaved == null)
                {
                    return null;
                }
            }
            // Phase two retries every 2 s and releases the lock between attempts. Close can then
            // take the lock and clear connInfo, which ends the loop. The same connection object is
            // reopened, keeping its address and port.
            while (conn == null && connInfo != null)
            {
                try
                {
                    System.Threading.Thread.Sleep(2000);
                    lock (this)
                    {
                        // Rechecked inside the lock because Close may have cleared connInfo during
                        // the sleep.
                        if (connInfo != null)
                        {
                            connSaved.open();
                            conn = connSaved;
                            // The logger is opened again after the connection succeeds.
                            logger.open();
                            logger.logTrace("BasicBRIReader - reopen succeeded", LoggerOptions.TraceSeverityLevels.INFO);
                        }
                    }
                }
                catch (BasicReaderException e)
                {
                    // Only a BasicReaderException is retried; other exceptions leave the loop and
                    // propagate to the calling thread.
                    if (LoggerOptions.TraceSeverityLevels.WARNING >= logger.TraceSeverity)
                    {
                        CFConsole.Out.WriteLine("\nBasicBRIReader reopen failed, " + e.Message);
                    }
                }
            }
            return conn;
        }


        /// <summary>
        /// Sends NEXTTRIGGER with the default timeout and discards the reply in nominalResponse. It
        /// does nothing when disconnected or when auto polling is off. Errors such as -55 or -56
        /// propagate to the caller.
        /// </summary>
        internal virtual void readyForNextTriggerEvent()
        {
            lock (this)
            {
                if (conn != null && m_fAutoPollTriggerEvents)
                {
                    Execute(BRIConstants.NEXTTRIGGER_COMMAND, nominalResponse, m_DefaultResponseTimeout);
                }
            }
        }

        /// <summary>
        /// Routes the parked event by its numeric type: 2 is GPIO, 6 the center trigger, 3 the
        /// radio, 4 DCE and 5 a tag, while 21 only re-arms the trigger. Other types are ignored.
        /// Its (object, EventArgs) signature matches System.EventHandler, the same shape
        /// DispatchOverflowEvent passes to Control.Invoke.
        /// </summary>
        internal virtual void fireAsyncEvent(Object sender, EventArgs ee)
        {
            BasicReaderEvent readEvent = TmpEventPark;
            EVT_DCE_EventArgs DCEArgs;
            EVT_CenterTrigger_EventArgs CTriggeArgs;
            EVT_Radio_EventArgs RadioArgs;
            EVT_GPIO_EventArgs GPIOArgs;
            EVT_Tag_EventArgs TagArgs;
            EVT_CenterTrigger_EventArgs.STATE state;

            try
            {
                logger.logTrace("BasicBRIReader - fireAsyncEvent event TYPE = " + readEvent.EventType, LoggerOptions.TraceSeverityLevels.DEBUG);
                switch (readEvent.EventType)
                {
                    case 2:
                        // The GPIO handler is optional, but re-arming below happens even with no
                        // subscriber, so the reader keeps being asked for the next trigger.
                        if (null != EventHandlerGPIO)
                        {
                            GPIOArgs = new EVT_GPIO_EventArgs(readEvent.triggerName, readEvent.triggerNameLen, readEvent.gpioState);
                            EventHandlerGPIO(this, GPIOArgs);

                        }
                        // Restore "WAITTRIGGER" to receive next triggering reason
                        if (m_fAutoPollTriggerEvents)
                        {
                            try
                            {
                                readyForNextTriggerEvent();
                            }
                            catch (BasicReaderException e)
                            {
                                // A failed re-arm is logged and swallowed rather than thrown.
                                logger.logTrace("BasicBRIReader - fireAsyncEvent sends triggerwait error, " + e.Message,
                                    LoggerOptions.TraceSeverityLevels.ERROR);
                            }
                        }
                        break;
                    case 6:
                        if (null != EventHandlerCenterTrigger)
                        {
                            // A direct center trigger event carries its pulled or released state
                            // in fCenterTriggerPull.
                            if (readEvent.fCenterTriggerPull)
                            {
                                state = EVT_CenterTrigger_EventArgs.STATE.PULLED;
                            }
                            else
                            {
                                state = EVT_CenterTrigger_EventArgs.STATE.RELEASED;
                            }
                            CTriggeArgs = new EVT_CenterTrigger_EventArgs(state);
                            EventHandlerCenterTrigger(this, CTriggeArgs);
                        }
                        break;
                    case 3:
                        if (null != EventHandlerRadio)
                        {
                            // Radio handlers receive the duty cycle time left that the event
                            // reports.
                            RadioArgs = new EVT_Radio_EventArgs(readEvent.GetRadioDutyCycleTimeleft());
                            EventHandlerRadio(this, RadioArgs);
                        }
                        break;
                    case 4:
                        // DCE args are built even with no DCE subscriber, because the center
                        // trigger check needs them. A DCE event from the center trigger raises the
                        // CenterTrigger handler first, then the DCE handler with the same args.
                        DCEArgs = new EVT_DCE_EventArgs(readEvent.triggerName, readEvent.triggerNameLen, readEvent.dceEventType);
                        if (DCEArgs.fIsCenterTrigger && EventHandlerCenterTrigger != null)
                        {
                            if (DCEArgs.fTriggerPull)
                            {
                                state = EVT_CenterTrigger_EventArgs.STATE.PULLED;
                            }
                            else
                            {
                                state = EVT_CenterTrigger_EventArgs.STATE.RELEASED;
                            }
                            CTriggeArgs = new EVT_CenterTrigger_EventArgs(state);
                            EventHandlerCenterTrigger(this, CTriggeArgs);
                        }
                        if (null != EventHandlerDCE)
                        {
                            EventHandlerDCE(this, DCEArgs);
                        }
                        break;
                    case 5:
                        if (null != EventHandlerTag)
                        {
                            TagArgs = new EVT_Tag_EventArgs(readEvent.triggerName, readEvent.triggerNameLen);
                            EventHandlerTag(this, TagArgs);
                        }
                        break;
                    case 21:
                        if (m_fAutoPollTriggerEvents)
                        {
                            try
                            {
                                readyForNextTriggerEvent();
                            }
                            catch (BasicReaderException bre)
                            {
                                logger.logTrace("BasicBRIReader - fireAsyncEvent sends triggerwait error, " + bre.Message,
                                    LoggerOptions.TraceSeverityLevels.ERROR);
                            }
                        }
                        break;
                }
            }
            catch (InvalidOperationException e)
            {
                // InvalidOperationException derives from SystemException, so both catches log the
                // same way. An exception from a handler that derives from SystemException is
                // logged and the event is dropped; other exceptions propagate.
                logger.logTrace("BasciBRIReader - fireAsyncEvent exception on event type: " + readEvent.EventType + " , Exception message: " + e.Message,
                    LoggerOptions.TraceSeverityLevels.ERROR);
            }
            catch (SystemException e)
            {
                logger.logTrace("BasciBRIReader - fireAsyncEvent exception on event type: " + readEvent.EventType + " , Exception message: " + e.Message,
                    LoggerOptions.TraceSeverityLevels.ERROR);
            }
        }


        /// <summary>
        /// Builds the logger once per reader; it returns early if one exists. App options are
        /// converted to LogOptions, and null means the defaults of LogOptions. A FILE log type gets
        /// a FileLogger, and if building it throws, the plain Logger is used instead. Every other
        /// case, including disabled logging, also gets the plain Logger.
        /// </summary>
        private void createLogger(LoggerOptions AppOptions)
        {
            if (logger != null)
            {
                return;
            }
            LogOptions options;
            if (AppOptions != null)
            {
                options = new LogOptions(AppOptions.ToLogOptions());
            }
            else
            {
                options = new LogOptions(null);
            }
            if (null != options && options.LogEnabled)
            {
                if ("FILE" == options.LogType)
                {
                    try
                    {
                        fUnixEOL = false;
                        logger = new FileLogger(options.LogFilePath, fUnixEOL, options.CodeTrace, options.MaxFileSizeLong, options.LogFormat, options.TimeBase);
                        // The application's severity is applied only to a FileLogger built from
                        // app options.
                        if (AppOptions != null)
                            logger.TraceSeverity = AppOptions.TraceSeverity;
                    }
                    catch
                    {
                        logger = new Logger();
                    }
                }
                else
                {
                    logger = new Logger();
                }
            }
            else
            {
                logger = new Logger();
            }
            // Opened here once; reopen opens it again after reconnecting.
            logger.open();
            if ((options != null) && options.LogEnabled && "FILE" == options.LogType)
            {
                try
                {
                    // The cast throws when the FileLogger build failed and a plain Logger took its
                    // place. The filename then stays null.
                    sLogFileName = ((FileLogger)logger).Filename;
                }
                catch
                {
                }
            }


        }

        /// <summary>
        /// Each constructor calls this after InitBlock. It creates the logger and the shared
        /// response buffer, leaving conn null until Open.
        /// </summary>
        private void initialize(LoggerOptions aOpts)
        {
            createLogger(aOpts);
            responseBuffer = new ResponseBuffer(this);

        }

        /// <summary>
        /// True only when conn exists, its physical link reports connected, and the read thread is
        /// alive. RFIDCenterButtonEnable uses it to skip the command.
        /// </summary>
        public bool IsConnected
        {
            // returns whether the connection to the reader is actually open
            get
            {
                if ((null == conn) || !conn.IsPhyConnected() || !ReadThreadStatus)
                {
                    return false;
                }
                return true;
            }

        }

        // aReaderURI format : tcp://host:svrPort#readerID

        internal virtual void parseURI(string aReaderURI)
        {
            if (aReaderURI == null)
            {
                aReaderURI = "TCP://127.0.0.1:2189";
            }
            // Matched case-insensitively, e.g. "DirectIrDA". sAddress stays null in this case.
            if ("DIRECTIRDA" == aReaderURI.ToUpper())
            {
                connInfo.iProtocolType = PROTOCOL_IRDA;
                connInfo.sAddress = null;
                return;
            }

            int startedPos, stoppedPos;
            string connectionURlProtocol = "://";
            startedPos = aReaderURI.IndexOf(connectionURlProtocol);
            // startedPos > 0 requires a scheme before "://", so a missing separator (-1) or one at
            // position 0 throws -61. Scheme names match case-insensitively. An unrecognized scheme
            // throws nothing and leaves the protocol unknown.
            if (startedPos > 0)
            {
                string sProtocol = aReaderURI.Substring(0, startedPos);
                startedPos = startedPos + connectionURlProtocol.Length;
                if (sProtocol.ToUpper().Equals("tcp".ToUpper()))
                {
                    string sPort = null;
                    connInfo.iProtocolType = PROTOCOL_TCP;
                    if ((stoppedPos = aReaderURI.IndexOf(':', startedPos)) > 0)
                    {
                        connInfo.sAddress = aReaderURI.Substring(startedPos, stoppedPos - startedPos);
                        stoppedPos++;
                        int rdrSplitterPos = aReaderURI.IndexOf('#', (stoppedPos));
                        if (rdrSplitterPos > 0)
                        {
                            sPort = aReaderURI.Substring(stoppedPos, (rdrSplitterPos) - stoppedPos);
                            connInfo.sReaderID = aReaderURI.Substring(rdrSplitterPos);
                        }
                        else
                        {
                            sPort = aReaderURI.Substring(stoppedPos);
                        }
                    }
                    else
                    {
                        connInfo.sAddress = aReaderURI.Substring(startedPos);
                    }
                    if (connInfo.sAddress.Length == 0)
                    {
                        throw new BasicReaderException(-61);
                    }
                    if (sPort != null)
                    {
                        try
                        {
                            connInfo.iPortNumber = Int32.Parse(sPort);
                        }
                        catch (FormatException)
                        {
                            connInfo.iPortNumber = m_DefaultTCPPort;
                        }
                    }
                    else
                    {
                        connInfo.iPortNumber = m_DefaultTCPPort;
                    }
                }
                else if (sProtocol.ToUpper().Equals("serial".ToUpper()))
                {
                    connInfo.iProtocolType = PROTOCOL_SERIAL;

                    connInfo.sAddress = aReaderURI.Substring(startedPos);
                    if (connInfo.sAddress.Length == 0)
                    {
                        throw new BasicReaderException(-61);
                    }
                }
                else if (sProtocol.ToUpper().Equals("IrDA".ToUpper()))
                {
                    connInfo.iProtocolType = PROTOCOL_IRDA;

                    // An empty IrDA address is not an error; a fixed default device name is used
                    // instead.
                    connInfo.sAddress = aReaderURI.Substring(startedPos);
                    if (connInfo.sAddress.Length == 0)
                    {
                        connInfo.sAddress = "IntermecIP4";
                    }
                }
            }
            else
            {

                throw new BasicReaderException(-61);
            }
        }

        /// <summary>
        /// Sends only the end-of-command marker and waits for whatever the reader answers. It
        /// throws -52 if the read thread is down, and returns 0 without sending when conn is null.
        /// </summary>
        private int emptyCommandResponse(byte[] response)
        {
            int responseLen = 0;
            lock (this)
            {
                if (!readThreadAlive)
                {
                    throw new BasicReaderException(-52);
                }
                if (conn != null)
                {
                    responseBuffer.prepareResponse(response);
                    conn.send(BRIConstants.EOF);
                    responseLen = responseBuffer.waitResponse(m_DefaultResponseTimeout);
                }
            }
            return responseLen;
        }

        /// <summary>
        /// Sends without awaiting a reply: the command bytes go out with sendWithDelay and the EOF
        /// marker with a normal send. The response buffer is not primed. Throws -52 when the read
        /// thread is down, and does nothing when conn is null.
        /// </summary>
        private void commandWithDelayNoResponse(string command)
        {
            lock (this)
            {
                if (!readThreadAlive)
                {
                    throw (new BasicReaderException(-52));
                }
                if (conn != null)
                {
                    conn.sendWithDelay(SupportClass.ToByteArray(command));
                    conn.send(BRIConstants.EOF);
                }
            }
        }

        /// <summary>
        /// Byte overload of the same send-without-reply sequence.
        /// </summary>
        private void commandWithDelayNoResponse(byte[] command)
        {
            lock (this)
            {
                if (!readThreadAlive)
                {
                    throw (new BasicReaderException(-52));
                }
                if (conn != null)
                {
                    conn.sendWithDelay(command);
                    conn.send(BRIConstants.EOF);
                }
            }
        }

        /// <summary>
        /// Works like Execute but uses sendWithDelay and applies no error or DCE checks to the
        /// reply. It returns 0 when conn is null, and initReader uses it.
        /// </summary>
        private int commandWithDelayResponse(byte[] command, byte[] response)
        {
            int responseLen = 0;
            lock (this)
            {
                if (!readThreadAlive)
                {
                    throw (new BasicReaderException(-52));
                }
                if (conn != null)
                {
                    responseBuffer.prepareResponse(response);
                    conn.sendWithDelay(command);
                    conn.send(BRIConstants.EOF);
                    responseLen = responseBuffer.waitResponse(m_DefaultResponseTimeout);
                }
            }
            return responseLen;
        }

        /// <summary>
        /// Serial sends an empty command first, then CHKSUM off, TTY on and ECHO off, 2 ms apart.
        /// IrDA sends the same three without the empty command, 20 ms apart. TCP gets no setup. The
        /// commands run in sequence inside one try, so any exception skips the rest.
        /// </summary>
        private void initReader()
        {
            if (PROTOCOL_SERIAL == connInfo.iProtocolType)
            {
                try
                {
                    emptyCommandResponse(nominalResponse);
                    Thread.Sleep(2);
                    commandWithDelayResponse(CHKSUM_OFF, nominalResponse);
                    Thread.Sleep(2);
                    commandWithDelayResponse(TTY_ON, nominalResponse);
                    Thread.Sleep(2);
                    commandWithDelayResponse(ECHO_OFF, nominalResponse);
                    Thread.Sleep(2);
                }
                catch (BasicReaderException bre)
                {
                    // Error -54 is swallowed, leaving the later commands unsent. Any other reader
                    // error is logged and rethrown, which makes Open fail.
                    if (bre.ErrorCode != -54)
                    {
                        logger.logTrace("BasicBRIReader - initReader error, " + bre.Message, LoggerOptions.TraceSeverityLevels.ERROR);
                        throw bre;
                    }
                }
                catch (Exception e)
                {
                    SupportClass.WriteStackTrace(e, CFConsole.Error);
                    throw e;
                }
            }
            else if (PROTOCOL_IRDA == connInfo.iProtocolType)
            {
                try
                {
                    commandWithDelayResponse(CHKSUM_OFF, nominalResponse);
                    Thread.Sleep(20);
                    commandWithDelayResponse(TTY_ON, nominalResponse);
                    Thread.Sleep(20);
                    commandWithDelayResponse(ECHO_OFF, nominalResponse);
                    Thread.Sleep(20);
                }
                catch (BasicReaderException bre)
                {
                    // no worry about this kind exception, it always happened
                    // when the connection was made by DCE APP layer
                    if (bre.ErrorCode != -54)
                        throw bre;
                }
                catch (Exception e)
                {
                    SupportClass.WriteStackTrace(e, CFConsole.Error);
                    throw e;
                }
            }
        }
    }
}
