/*
 * Connects to an RFID reader that speaks the BRI message format over TCP or a serial line, runs
 * commands synchronously and delivers reader events on background threads. Each full constructor
 * sets the buffer and queue sizes, raises them to their minimums, then builds the logger and
 * response buffer. Open parses a reader URI, opens the connection, starts the read thread,
 * configures the reader, then starts the event thread, waiting up to about ten seconds for each
 * thread to report itself alive. Execute sends a command plus the EOF terminator and blocks on the
 * shared response buffer while holding the lock on this instance, so commands from different
 * threads run one at a time. Close stops the event thread first and then the read thread, restores
 * the serial attributes and closes the connection.
 */
namespace Intermec.DataCollection.RFID
{
    using System;
    using SupportClass = Compatibility.SupportClass;
    using System.Collections;
    using System.Windows.Forms;
    
    public partial class BasicBRIReader : IBasicRFIDReader
    {
        #region Event Handlers
        /// <summary>
        /// Matches the signature of fireAsyncEvent; initialize binds MyDelegateFire to that method
        /// so the event path can raise events through a delegate.
        /// </summary>
        internal delegate void fireEvent(object sender, BasicReaderEventArgs evtargs);
        internal fireEvent MyDelegateFire;
        #endregion

        #region Fields
        protected internal const int PROTOCOL_UNKNOWN = 0;
        protected internal const int PROTOCOL_TCP = 1;
        protected internal const int PROTOCOL_SERIAL = 2;
        /// <summary>
        /// Holds the result of parseURI. Open creates a new one on each call and Close sets it to
        /// null in its finally block, and reopen keeps retrying only while it is non-null.
        /// </summary>
        protected internal class ConnectionInfo
        {
            private BasicBRIReader enclosingInstance;
            protected internal int iProtocolType = BasicBRIReader.PROTOCOL_UNKNOWN;
            protected internal int iPortNumber = 0;
            protected internal string sAddress = null;
            /// <summary>
            /// Set only for TCP URIs that contain '#'; it keeps the '#' itself, because parseURI
            /// takes the substring starting at that character.
            /// </summary>
            protected internal string sReaderID = null;

            public ConnectionInfo(BasicBRIReader enclosingInstance)
            {
                this.enclosingInstance = enclosingInstance;
            }

            public BasicBRIReader Enclosing_Instance
            {
                get { return enclosingInstance; }
            }
        }

        /// <summary>
        /// Logging settings supplied by the application. createLogger turns them into LogOptions
        /// through ToLogOptions; a null instance means LogOptions is built without application
        /// settings.
        /// </summary>
        public class LoggerOptions
        {
            public bool LogEnable;
            public bool IDEConsoleEnable;
            public string LogFilePath;
            public bool ShowNonPrintableChars;
            public bool TimeStampEnable;
            public long MaxFileSize;
            public TraceSeverityLevels TraceSeverity;
            public string ReservedOptions;

            public LoggerOptions()
            {
                LogEnable = true;
                IDEConsoleEnable = false;
                LogFilePath = null;
                ShowNonPrintableChars = true;
                TimeStampEnable = false;
                // The default maximum file size is 131072, parsed from a string literal; the value
                // is passed on unchanged through ToLogOptions.
                MaxFileSize = Convert.ToInt64("131072");
                TraceSeverity = TraceSeverityLevels.ERROR;
                ReservedOptions = null;
            }

            /// <summary>
            /// Copies every setting except TraceSeverity, which createLogger assigns directly to
            /// the logger once it has been constructed.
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

            /// <summary>
            /// The values rise with severity, and the code compares them numerically. For example,
            /// reopen prints to the console only when the logger level is at most WARNING (3), so
            /// the default ERROR (4) suppresses those messages.
            /// </summary>
            public enum TraceSeverityLevels : int
            {
                DEBUG = 1,
                INFO = 2,
                WARNING = 3,
                ERROR = 4,
            }
        }

        /// <summary>
        /// Assigned once by createLogger, and every branch there assigns something, falling back to
        /// a plain Logger, so later code calls it without a null check.
        /// </summary>
        internal Logger logger = null;
        /// <summary>
        /// Set only when a FileLogger was actually created; it stays null for console or disabled
        /// logging.
        /// </summary>
        internal string sLogFileName = null;
        /// <summary>
        /// Kept false by createLogger and passed to the FileLogger constructor.
        /// </summary>
        internal bool fUnixEOL = false;
        /// <summary>
        /// Both formats start as BRI and no shown code changes them; SetMessageFormat only
        /// validates its arguments. Close relies on the BRI command format when it chooses how to
        /// shut down.
        /// </summary>
        protected internal int m_CommandFormat = IBasicRFIDReader_Fields.MSG_FORMAT_BRI;
        protected internal int m_ResponseFormat = IBasicRFIDReader_Fields.MSG_FORMAT_BRI;
        protected internal int m_DefaultTCPPort;
        /// <summary>
        /// Starts equal to MINIMAL_RESPONSE_TIMEOUT, and the setter never goes below that value, so
        /// the default can only be raised.
        /// </summary>
        protected internal int m_DefaultResponseTimeout = 10000;
        /// <summary>
        /// The one-argument constructors keep 16384; the others replace it with the given size, or
        /// with MINIMAL_READ_BUFFER_SIZE when the given size is not larger than that minimum.
        /// </summary>
        protected internal int m_ReadBufferSize = 16384;
        /// <summary>
        /// Used as the initial capacity of eventQueue when Open allocates it.
        /// </summary>
        protected int m_EventQueueSize = 50;
        internal Control OwnerCtrl; // Owner Control (the form that will use this class).
        /// <summary>
        /// A non-null conn means a connection is open: Open refuses to run while it is set, Execute
        /// refuses to run while it is null, and reopen sets it to null while reconnecting.
        /// </summary>
        protected internal ConnectionInfo connInfo = null;
        internal IReaderConnection conn = null;
        internal ResponseBuffer responseBuffer = null;
        /// <summary>
        /// Allocated by Open before either processor is constructed; QueueEvent starts unsignalled.
        /// </summary>
        internal System.Collections.ArrayList eventQueue = null;
        internal System.Threading.AutoResetEvent QueueEvent = null;

        internal ReadProcessor readProcessor = null;
        internal EventProcessor eventProcessor = null;
        
        /// <summary>
        /// When true, a next-trigger command is sent to the reader after every trigger event, after
        /// a reconnect, and when auto-polling is turned back on.
        /// </summary>
        internal bool m_fAutoPollTriggerEvents = true;
        
        #endregion

        private string LogFilename
        {
            get { return sLogFileName; }
        }

        /// <summary>
        /// Delegates with null logger options, so createLogger falls back to LogOptions built
        /// without application settings.
        /// </summary>
        public BasicBRIReader(Control OwnerCaller)
            : this(OwnerCaller, (LoggerOptions)null)
        {
        }
        public BasicBRIReader(Control OwnerCaller, LoggerOptions aOpts)
        {
            OwnerCtrl = OwnerCaller;
            // The default port must be set before initialize and Open, because parseURI falls back
            // to it when a TCP URI has no usable port.
            m_DefaultTCPPort = 2189;
            
            initialize(aOpts);
        }
        public BasicBRIReader(Control OwnerCaller, int aReadBufferSize)
            : this(OwnerCaller, aReadBufferSize, (LoggerOptions)null)
        {
        }
        public BasicBRIReader(Control OwnerCaller, int aReadBufferSize, LoggerOptions aOpts)
        {
            OwnerCtrl = OwnerCaller;
            m_DefaultTCPPort = 2189;
            
            // A requested size of 4000 becomes 5000, while 20000 is kept. Exactly 5000 also yields
            // 5000, because the test is strictly greater.
            if (aReadBufferSize > MINIMAL_READ_BUFFER_SIZE)
            {
                m_ReadBufferSize = aReadBufferSize;
            }
            else
            {
                m_ReadBufferSize = MINIMAL_READ_BUFFER_SIZE;
            }

           initialize(aOpts);
        }
        public BasicBRIReader(Control OwnerCaller, int aReadBufferSize, int aEventQueueSize)
            : this(OwnerCaller, aReadBufferSize, aEventQueueSize, (LoggerOptions)null)
        {
        }
        public BasicBRIReader(Control OwnerCaller, int aReadBufferSize, int aEventQueueSize, LoggerOptions aOpts)
        {
            OwnerCtrl = OwnerCaller;
            m_DefaultTCPPort = 2189;
            
            
            
            if (aReadBufferSize > MINIMAL_READ_BUFFER_SIZE)
            {
                m_ReadBufferSize = aReadBufferSize;
            }
            else
            {
                m_ReadBufferSize = MINIMAL_READ_BUFFER_SIZE;
            }
            // The queue size is raised in the same way: 30 becomes 50, and 50 takes the else
            // branch, which gives the same value.
            if (aEventQueueSize > MINIMAL_EVENT_QUEUE_SIZE)
            {
                m_EventQueueSize = aEventQueueSize;
            }
            else
            {
                m_EventQueueSize = MINIMAL_EVENT_QUEUE_SIZE;
            }

            initialize(aOpts);
        }

        public virtual void Open()
        {
            Open(null);
        }
        public virtual void Open(string aReaderURI)
        {
            // A second Open while a connection object is still held throws instead of leaking the
            // existing connection.
            if (conn != null) throw new BasicReaderException(BasicReaderException.THE_CONNETION_HAS_BEEN_OPEN);
            
            // Each Open parses into a fresh ConnectionInfo, so no address, port or reader ID
            // carries over from an earlier URI.
            connInfo = new ConnectionInfo(this);

            parseURI(aReaderURI);

            switch (connInfo.iProtocolType)
            {
                case PROTOCOL_TCP:
                    conn = new TCPReaderConnection(connInfo.sAddress, connInfo.iPortNumber, logger);
                    try
                    {
                        conn.open();
                    }
                    catch
                    {
                        // Clears conn when opening the TCP socket fails, so the guard at the top
                        // does not reject a later Open; the original exception is rethrown.
                        conn = null;
                        throw;
                    }
                    break;
                case PROTOCOL_SERIAL:
                    conn = new SerialReaderConnection(connInfo.sAddress, logger);
                    conn.open();
                    break;
                default:
                    throw new BasicReaderException(BasicReaderException.UNKNOWN_READER_PROTOCOL);
            }

            // The queue is created with EventQueueSize as its initial capacity.
            eventQueue = new System.Collections.ArrayList(EventQueueSize);
            QueueEvent = new System.Threading.AutoResetEvent(false);
            eventProcessor = new EventProcessor(this);
            
            readProcessor = new ReadProcessor(this);
            // The flag is reset before the thread starts, so the loop below waits for the read
            // thread to set it. Execute and the low-level helpers throw THE_READ_THREAD_IS_DEAD
            // while it is false.
            ReadThreadStatus = false;
            readProcessor.start();

            try
            {
                // Despite its name this counts the remaining 10-unit sleeps. If the flag turns
                // true after three sleeps, iTimeMS ends at 997 and the trace reports (1000-997)*10
                // = 30. After 1000 sleeps the loop gives up.
                int iTimeMS = 1000;    

                while (!ReadThreadStatus && 0 < iTimeMS--)
                {
                    System.Threading.Thread.Sleep(10);
                } // while

                // Only ThreadInterruptedException is caught below, so this startup failure
                // propagates out of Open.
                if (!ReadThreadStatus) throw new BasicReaderException(BasicReaderException.INIT_READ_THREAD_ERROR);
                logger.logTrace(string.Format("Read Thread startup time = {0}ms", (1000 - iTimeMS) * 10),
                    LoggerOptions.TraceSeverityLevels.DEBUG);
            }
            catch (System.Threading.ThreadInterruptedException e)
            {
                SupportClass.WriteStackTrace(e, CFConsole.Error);
            }
            
            // Runs after the read thread is alive, because the configuration commands wait for
            // replies and throw if the read thread is not running. It also runs before the event
            // thread starts.
            initReader();
            
            // The event thread handshake works the same way as the read thread one, with the same
            // 1000 x 10 budget and the same startup trace.
            EventThreadStatus = false;
            eventProcessor.start();

            try
            {
                int iTimeMS = 1000;

                while (!EventThreadStatus && 0 < iTimeMS--)
                {
                    System.Threading.Thread.Sleep(10);
                } // while

                // Like the read thread failure, this exception propagates out of Open.
                if (!EventThreadStatus) throw new BasicReaderException(BasicReaderException.INIT_EVENT_THREAD_ERROR);
                logger.logTrace(string.Format("Event Thread startup time = {0}ms", (1000 - iTimeMS) * 10),
                    LoggerOptions.TraceSeverityLevels.DEBUG);
            }
            catch (System.Threading.ThreadInterruptedException e)
            {
                SupportClass.WriteStackTrace(e, CFConsole.Error);
            }

            // Enable Center Button.
            if (!RFIDCenterButtonEnable())
            {
            }
	    }
        public virtual void Close()
        {
            // Taking the instance lock makes Close wait for any Execute in progress and keeps new
            // commands out until shutdown is complete.
            lock (this)
            {
                try
                {
                    // First, stop the EventProcessor thread so that it won't steel the data 
                    // sent back by the reader.
                    if (eventProcessor != null)
                    {
                        eventProcessor.stop();
                        // Join blocks until the event thread has fully exited, and only then is
                        // the read thread stopped.
                        eventProcessor.myThread.Join();
                        eventProcessor = null;
                    }

                    // Then, stop the ReadProcessor thread and close the connection.
                    if (readProcessor != null && this.connInfo != null)
                    {
                        readProcessor.stop();

                        // On a serial BRI connection, checksum is switched off and echo back on,
                        // each line terminated by EOF, before the link is closed.
                        if (IBasicRFIDReader_Fields.MSG_FORMAT_BRI == GetCommandFormat() &&
                            BasicBRIReader.PROTOCOL_SERIAL == this.connInfo.iProtocolType)
                        {
                            // Echo on and Checksum Off Serail
                            if (conn != null)
                            {
                                conn.send(CHKSUM_OFF);
                                conn.send(BRIConstants.EOF);
                                conn.send(ECHO_ON);
                                conn.send(BRIConstants.EOF);

                                // Give Chance to send data out!
                                try
                                {
                                    // The 1500 pause happens before close, and conn is cleared
                                    // only if no interrupt occurs.
                                    System.Threading.Thread.Sleep(1500);

                                    conn.close();
                                    conn = null;
                                }
                                catch (System.Threading.ThreadInterruptedException ignore)
                                {
                                    SupportClass.WriteStackTrace(ignore, CFConsole.Error);
                                }
                            }
                        }
                        else if (BasicBRIReader.PROTOCOL_TCP == this.connInfo.iProtocolType &&
                            IBasicRFIDReader_Fields.MSG_FORMAT_BRI == GetCommandFormat())
                        {
                            // if the status is not true, it seems the Thread has already
                            // been killed from client's code!!
                            try
                            {
                                // Make sure the readProcessor dies before close the connection.
                                for (int i = 4; ReadThreadStatus && i-- > 0; )
                                {
                                    // Waits up to 4 x 250 for the read thread to clear its alive
                                    // flag after stop; the connection is closed whether or not it
                                    // did.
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
                                catch (System.Exception ex)
                                {
                                    // A failure to close is only logged, so the finally block
                                    // still clears connInfo.
                                    logger.logTrace("BasicBRIReader - Close TCP connection exception: " + ex.Message,
                                        LoggerOptions.TraceSeverityLevels.ERROR);
                                }
                            }
                            catch (System.Exception e)
                            {
                                SupportClass.WriteStackTrace(e, CFConsole.Error);
                            }
                        }
                    } // if readProcessor != null
                }
                finally
                {
                    // Clearing connInfo here also ends the retry loop of a reopen running on
                    // another thread.
                    connInfo = null;
                }
            } // lock
        }
        /// <summary>
        /// Enable the center button trigger event. 
        /// </summary>
        /// <returns></returns>
        private bool RFIDCenterButtonEnable()
        {
            // Returns true only when the reader is connected and the reply contains no "ERR". Any
            // exception, including a timeout, yields false, and Open ignores the result.
            bool fStatus = false;
            try
            {
                // Enable Center button, and disable "b" button.
                // Note, DCE Button is not exist in current WM reader.
                // so, we need to capsule in try {} catch {}.
                if (IsConnected)
                {
                    string str = Execute("DCE BUTTON CENTER=ON");
                    if (str.IndexOf("ERR") == -1) fStatus = true;
                }
            }
            catch
            {
                fStatus = false;
            }
            return fStatus;
        }

        public virtual string Execute(string aCmdStr)
        {
            lock (this)
            {
                // The nested lock is taken by the same thread, so the re-entrant Monitor lets the
                // call proceed.
                return Execute(aCmdStr, m_DefaultResponseTimeout);
            }
        }

        public virtual string Execute(string aCmdStr, int aResponseTimeout)
        {
            lock (this)
            {
                // Checks run in a fixed order: null command first, then a missing connection, then
                // a dead read thread, each with its own error code.
                if (null == aCmdStr) throw new BasicReaderException(BasicReaderException.NULL_POINTER);
                if (null == conn) throw new BasicReaderException(BasicReaderException.NO_CONNECTION_INITIALIZED);
                if (!readThreadAlive) throw new BasicReaderException(BasicReaderException.THE_READ_THREAD_IS_DEAD);

                // Timeouts below the minimum are raised, so Execute(cmd, 500) still waits up to
                // 10000.
                if (aResponseTimeout < MINIMAL_RESPONSE_TIMEOUT)
                {
                    aResponseTimeout = MINIMAL_RESPONSE_TIMEOUT;
                }

                // Passing null gives the buffer no caller array to fill; the reply text is read
                // back from ResponseMessage after waitResponse.
                responseBuffer.prepareResponse(null);

                // Send Command
                conn.send(SupportClass.ToByteArray(aCmdStr));

                // The terminator is sent as a separate write after the command bytes, and the
                // reader treats it as the end of the command.
                conn.send(BRIConstants.EOF);

                // Wait response
                responseBuffer.waitResponse(aResponseTimeout);

                // Parse Result
                if (responseBuffer.hasError)
                {
                    // An error recorded by the read side is rethrown with its original error code.
                    throw new BasicReaderException(responseBuffer.brException.ErrorCode);
                }
                return responseBuffer.ResponseMessage;
            }
        }

        public virtual int Execute(byte[] aCmdBuffer, byte[] aResponseBuffer)
        {
            lock (this)
            {
                return Execute(aCmdBuffer, aResponseBuffer, m_DefaultResponseTimeout);
            }
        }
        /// <summary>
        /// Byte form of Execute: the reply is written into aResponseBuffer and its length is
        /// returned. Known reader status replies are turned into exceptions instead.
        /// </summary>
        public virtual int Execute(byte[] aCmdBuffer, byte[] aResponseBuffer, int aResponseTimeout)
        {
            lock (this)
            {
                int iRealRespLen;

                if (null == aCmdBuffer || null == aResponseBuffer) throw new BasicReaderException(BasicReaderException.NULL_POINTER);
                if (null == conn) throw new BasicReaderException(BasicReaderException.NO_CONNECTION_INITIALIZED);
                if (!readThreadAlive) throw new BasicReaderException(BasicReaderException.THE_READ_THREAD_IS_DEAD);

                if (aResponseTimeout < MINIMAL_RESPONSE_TIMEOUT)
                {
                    aResponseTimeout = MINIMAL_RESPONSE_TIMEOUT;
                }

                responseBuffer.prepareResponse(aResponseBuffer);

                // Send Command
                conn.send(aCmdBuffer);

                conn.send(BRIConstants.EOF);

                // Wait response
                iRealRespLen = responseBuffer.waitResponse(aResponseTimeout);

                // Parse Result
                if (responseBuffer.hasError)
                {
                    throw new BasicReaderException(responseBuffer.brException.ErrorCode);
                }
                // compare is used for the timeout and busy replies and SubCompare for the
                // unavailable reply; a result of zero triggers the matching exception.
                if (0 == ResponseBuffer.compare(aResponseBuffer, iRealRespLen, BRIConstants.DCE_TIMEOUT))
                {
                    throw new BasicReaderException(BasicReaderException.DCE_TIME_OUT);
                }

                if (0 == ResponseBuffer.compare(aResponseBuffer, iRealRespLen, BRIConstants.DCE_BUSY))
                {
                    throw new BasicReaderException(BasicReaderException.DCE_BUSY);
                }

                if (0 == ResponseBuffer.SubCompare(aResponseBuffer, iRealRespLen, BRIConstants.DCE_UNAVAILABLE))
                {
                    throw new BasicReaderException(BasicReaderException.DCE_UNAVAILABLE);
                }
                return iRealRespLen;
            }
        }
        public int DefaultResponseTimeout
        {
            get{return m_DefaultResponseTimeout;}
            set
            {
                // Same clamp as in Execute: a value below MINIMAL_RESPONSE_TIMEOUT is stored as
                // the minimum.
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

        /// <summary>
        /// The CommandFormat property and this method return the same field.
        /// </summary>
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
            get { return m_CommandFormat; }
        }

        public int ResponseFormat
        {
            get { return m_ResponseFormat; }
        }

        public int DefaultTCPPort
        {
            get { return m_DefaultTCPPort; }
        }

        public virtual void SetMessageFormat(int aCmdFormat, int aRespFormat)
        {
            // Only the BRI/BRI pair is accepted, and even then nothing is stored; any other
            // combination throws UNSUPPORTED_COMMAND_FORMAT.
            if (!(IBasicRFIDReader_Fields.MSG_FORMAT_BRI == aCmdFormat && IBasicRFIDReader_Fields.MSG_FORMAT_BRI == aRespFormat))
            {
                throw new BasicReaderException(BasicReaderException.UNSUPPORTED_COMMAND_FORMAT);
            }
        }

        public virtual int ReadBufferSize
        {
            get { return m_ReadBufferSize; }
        }

        public virtual int EventQueueSize
        {
            get { return m_EventQueueSize; }
        }

        public void SetAutoPollTriggerEvents(bool fEnabled)
        {
            m_fAutoPollTriggerEvents = fEnabled;
            // Turning polling on sends the next-trigger command straight away, and any
            // BasicReaderException from that send reaches the caller. Turning it off only stops
            // future automatic sends.
            if(fEnabled)
            {
                readyForNextTriggerEvent();
            }
        }
    }
}
//-------------------------
// $History$
//-------------------------
