/*
 * Provides the lower-level machinery of the reader: serial configuration during Open,
 * reconnection, reader URI parsing, logger creation and dispatch of reader events to subscribers.
 * Each command helper takes the instance lock, throws if the read thread is not alive, sends its
 * bytes followed by the EOF terminator and, when a reply is expected, waits on the shared response
 * buffer using the default timeout. fireAsyncEvent first raises ReaderEvent for every event, then
 * maps the event to the matching obsolete typed event and, for trigger and reconnect events, tells
 * the reader it is ready for the next trigger.
 */
namespace Intermec.DataCollection.RFID
{
    using System;
    using SupportClass = Compatibility.SupportClass;
    using System.Windows.Forms;
    using System.Runtime.InteropServices;
    
    public partial class BasicBRIReader : IBasicRFIDReader
    {
        #region Methods
        #region Open - private
        #region Fields - private
        /// <summary>
        /// Attribute commands built once; initReader sends CHKSUM_OFF, TTY_ON and ECHO_OFF when
        /// opening a serial link, and Close sends CHKSUM_OFF and ECHO_ON.
        /// </summary>
        private static readonly byte[] CHKSUM_OFF = SupportClass.ToByteArray("ATTRIB CHKSUM=OFFC9");
        private static readonly byte[] ECHO_OFF = SupportClass.ToByteArray("ATTRIB ECHO=OFF");
        private static readonly byte[] TTY_ON = SupportClass.ToByteArray("ATTRIB TTY=ON");
        private static readonly byte[] ECHO_ON = SupportClass.ToByteArray("ATTRIB ECHO=ON");
        #endregion

        /// <summary>
        /// Open resets this flag to false and polls it until the read thread sets it; Close polls
        /// for it to become false after stopping the thread.
        /// </summary>
        internal virtual bool ReadThreadStatus
        {
            get { return readThreadAlive; }
            set { readThreadAlive = value; }
        }
        internal virtual bool EventThreadStatus
        {
            get { return EventThreadAlive; }
            set { EventThreadAlive = value; }
        }
        #region Constants
        /// <summary>
        /// These minimums drive the clamps in the constructors, in Execute and in the
        /// DefaultResponseTimeout setter.
        /// </summary>
        private static readonly int MINIMAL_READ_BUFFER_SIZE = 5000;
        private static readonly int MINIMAL_EVENT_QUEUE_SIZE = 50;
        private static readonly int MINIMAL_RESPONSE_TIMEOUT = 10000;
        #endregion
        #region Fields Default
        /// <summary>
        /// Scratch reply buffer for commands whose reply content is ignored: the serial setup in
        /// initReader and the next-trigger command. It is only filled while the instance lock is
        /// held.
        /// </summary>
        private byte[] nominalResponse = new byte[1000];
        #endregion
        private bool readThreadAlive = false;
        private bool EventThreadAlive = false;

        #region Methods - private
        /// <summary>
        /// Closes the current connection but keeps the object, then tries to reopen that same
        /// object every 2000 until it succeeds, Close clears connInfo, or the thread is
        /// interrupted. Returns null at once if no connection was open; otherwise returns conn,
        /// which is still null if the loop ended without reconnecting.
        /// </summary>
        internal virtual IReaderConnection reopen()
        {
            IReaderConnection ret = null;

            lock (this)
            {
                try
                {
                    // conn is set to null during the reconnect, so Execute throws
                    // NO_CONNECTION_INITIALIZED and IsConnected reports false until the reopen
                    // succeeds.
                    if (null != (ret = conn))
                    {
                        conn.close();
                        conn = null;
                    }
                }
                catch (Exception e)
                {
                    // This message is printed only when the logger level is WARNING or lower.
                    if ((int)logger.TraceSeverity <= (int)LoggerOptions.TraceSeverityLevels.WARNING)
                    {
                        CFConsole.Out.WriteLine("\nBasicBRIReader - reopen() closing connection error, " + e.Message);
                    }
                }

                if (null == ret) return null;
            }

            while (null == conn && null != connInfo)
            {
                try
                {
                    // Give a chance to close the connection.
                    System.Threading.Thread.Sleep(2000);
                    // The sleep above happens outside the lock, so Close and Execute can take the
                    // lock between attempts.
                    lock (this)
                    {
                        // connInfo is checked again under the lock, because Close may have cleared
                        // it during the sleep; in that case the loop ends without reopening.
                        if (null != connInfo)
                        {
                            ret.open();
                            conn = ret;
                            logger.open();
                            logger.logTrace("BasicBRIReader - reopen succeeded", LoggerOptions.TraceSeverityLevels.INFO);
                        }
                    }
                }
                catch (BasicReaderException e)
                {
                    if ((int)logger.TraceSeverity <= (int)LoggerOptions.TraceSeverityLevels.WARNING)
                    {
                        CFConsole.Out.WriteLine("\nBasicBRIReader reopen failed, " + e.Message);
                    }
                }
                catch (System.Threading.ThreadInterruptedException)
                {
                    // Um, It seems we need to terminate now!!
                    // Anyway, return the new connection!!
                    break;
                }
            } // while (conn not initialized)

            return conn;
        }

        // This method instructs the reader when the user of this reader
        // can handle the next button event.
        internal virtual void readyForNextTriggerEvent()
        {
            lock (this)
            {
                // Sends the command only when connected and auto-polling is on. The reply goes
                // into nominalResponse and is discarded; BasicReaderException from Execute
                // (timeout, busy, unavailable) reaches the caller, and fireAsyncEvent catches it.
                if (null != conn && m_fAutoPollTriggerEvents)
                {
                    // Let reader know that we are ready to handle the next button event
                    Execute(BRIConstants.NEXTTRIGGER_COMMAND, nominalResponse, m_DefaultResponseTimeout);
                }
            }
        }

        /// <summary>
        /// InvalidOperationException and other SystemException-derived exceptions raised by
        /// subscribers are logged, not propagated. Exception types not derived from SystemException
        /// are not caught here.
        /// </summary>
        internal void fireAsyncEvent(Object sender, BasicReaderEventArgs BR_event)
        {
            try
            {
                // Fire all events
                if (null != ReaderEvent)
                {
                    // ReaderEvent receives every event type before the typed handlers run,
                    // including reconnect events, which have no typed handler.
                    ReaderEvent(this, BR_event);
                }

                switch (BR_event.EventType)
                {
                    // A trigger event is passed to the obsolete GPIO handler, then the reader is
                    // re-armed; a failure to re-arm is logged and does not stop dispatch.
                    case BasicReaderEventArgs.EventTypes.EVT_TRIGGER:
                        if (null != EventHandlerGPIO)
                        {
                            EventHandlerGPIO(this, new EVT_GPIO_EventArgs(BR_event.EventData));
                        }
                        if (m_fAutoPollTriggerEvents)
                        {
                            // Let reader know that we are ready to handle the next button event
                            try
                            {
                                readyForNextTriggerEvent();
                            }
                            catch (BasicReaderException e)
                            {
                                logger.logTrace("BasicBRIReader - fireAsyncEvent sends triggerwait error, " + e.Message,
                                    LoggerOptions.TraceSeverityLevels.ERROR);
                            }
                        }
                        break;
                    case BasicReaderEventArgs.EventTypes.EVT_RADIO:
                        if (null != EventHandlerRadio)
                        {
                            EventHandlerRadio(this, new EVT_Radio_EventArgs(BR_event.EventData));
                        }
                        break;
                    case BasicReaderEventArgs.EventTypes.EVT_DCE:
                        // "BUTTON CENTER 0" or "BUTTON CENTER 1"
                        string[] evt = (BR_event.EventData).Split(' ');
                        // With data such as "BUTTON CENTER 1", Split gives three parts, and the
                        // first two are compared with the BRIConstants button names. Data with a
                        // different part count or other names skips the center-trigger event, but
                        // EventHandlerDCE below still fires.
                        if (evt.Length == 3)
                        {
                            if (evt[0] == BRIConstants.DCE_EVENT_BUTTON)
                            {
                                if (evt[1] == BRIConstants.DCE_EVENT_BUTTON_CENTER)
                                {
                                    if (null != EventHandlerCenterTrigger)
                                    {
                                        EVT_CenterTrigger_EventArgs.STATE buttonState;
                                        // Only the exact text "1" maps to PULLED; "0" or any other
                                        // value maps to RELEASED.
                                        if (evt[2] == "1")
                                            buttonState = EVT_CenterTrigger_EventArgs.STATE.PULLED;
                                        else
                                            buttonState = EVT_CenterTrigger_EventArgs.STATE.RELEASED;

                                        EventHandlerCenterTrigger(this, new EVT_CenterTrigger_EventArgs(buttonState));
                                    }
                                }
                            }
                        }
                        // Fire the general event in any case so that we can get anything.
                        if (null != EventHandlerDCE)
                        {
                            EventHandlerDCE(this, new EVT_DCE_EventArgs(BR_event.EventData));
                        }
                        break;
                    case BasicReaderEventArgs.EventTypes.EVT_TAG:
                        if (null != EventHandlerTag)
                        {
                            EventHandlerTag(this, new EVT_Tag_EventArgs(BR_event.EventData));
                        }
                        break;
                    case BasicReaderEventArgs.EventTypes.EVT_READER_RECONNECTED:
                        // After a reconnect, the next-trigger command is sent again, exactly as
                        // after a trigger.
                        if (m_fAutoPollTriggerEvents)
                        {
                            // Let reader know that we are ready to handle the next button event!
                            try
                            {
                                readyForNextTriggerEvent();
                            }
                            catch (BasicReaderException e)
                            {
                                logger.logTrace("BasicBRIReader - fireAsyncEvent sends triggerwait error, " + e.Message,
                                    LoggerOptions.TraceSeverityLevels.ERROR);
                            }
                        }
                        break;
                } // switch
            } // try
            catch (System.InvalidOperationException e)
            {
                logger.logTrace("BasciBRIReader - fireAsyncEvent exception on event type: " + BR_event.EventType +
                    " , Exception message: " + e.Message, LoggerOptions.TraceSeverityLevels.ERROR);
                // Go on processing the event anyway.
            }
            catch (System.SystemException e)
            {
                logger.logTrace("BasciBRIReader - fireAsyncEvent exception on event type: " + BR_event.EventType +
                    " , Exception message: " + e.Message, LoggerOptions.TraceSeverityLevels.ERROR);
                // Go on processing the event anyway.
            }
        }

        /// <summary>
        /// Does nothing if a logger already exists. When logging is enabled, a LogType of "FILE"
        /// selects FileLogger and any other type selects ConsoleLogger; disabled logging or a
        /// failed constructor falls back to a plain Logger. The severity from the application
        /// options is applied only when options were given.
        /// </summary>
        private void createLogger(LoggerOptions AppOptions)
        {
            // Create Logger
            if (null != logger) return;

            LogOptions inifileOptions;
            if (null != AppOptions) inifileOptions = new LogOptions(AppOptions.ToLogOptions());
            else inifileOptions = new LogOptions(null);

            if (inifileOptions.LogEnabled)
            {
                // The string == operator compares the text by value, so any LogType equal to
                // "FILE" selects the file logger.
                if ("FILE" == inifileOptions.LogType)
                {
                    try
                    {
                        fUnixEOL = false;
                        logger = new FileLogger
                            (inifileOptions.LogFilePath, fUnixEOL, inifileOptions.CodeTrace,
                            inifileOptions.MaxFileSizeLong, inifileOptions.LogFormat, inifileOptions.TimeBase);
                        if (null != AppOptions)
                        {
                            logger.TraceSeverity = AppOptions.TraceSeverity;
                        }
                    }
                    catch
                    {// give no log!!
                        logger = new Logger();
                    }
                }
                else
                {
                    try
                    {
                        logger = new ConsoleLogger(inifileOptions.LogFormat, inifileOptions.TimeBase);
                        if (null != AppOptions)
                        {
                            logger.TraceSeverity = AppOptions.TraceSeverity;
                        }
                    }
                    catch
                    {// give no log!!
                        logger = new Logger();
                    }
                }
            }
            else
            {// give no log!!
                logger = new Logger();
            }

            // The logger is opened once here, whichever type was chosen.
            logger.open();

            if (null != inifileOptions && inifileOptions.LogEnabled && "FILE" == inifileOptions.LogType)
            {
                try
                {
                    // If FileLogger construction failed, logger is a plain Logger, so the cast
                    // throws; the catch leaves sLogFileName null.
                    sLogFileName = ((FileLogger)logger).Filename;
                    return;
                }
                catch
                {
                    // We have no log !!
                }
            }

            return;
        }

        private void initialize(LoggerOptions aOpts)
        {
            // Called once from each full constructor. The logger is created before the response
            // buffer and event delegate, and the connection is left to Open.
            createLogger(aOpts);

            responseBuffer = new ResponseBuffer(this);

            // Initialize Async Event Handler
            MyDelegateFire = new fireEvent(this.fireAsyncEvent);
        }

        #region Properties - Get Only
        public bool IsConnected
        {
            get
            {
                // During a reopen conn is null, so this reports false until reconnection succeeds;
                // a live socket with a dead read thread also reports false.
                return (null != conn && conn.IsPhyConnected() && ReadThreadStatus) ? true : false;
            }
        }

        #endregion

        internal virtual void parseURI(string aReaderURI)
        {
            int end; // index of "://" in aReaderURI string
            int sep; // index of ":" index in aReaderURI string
            string proto; // The protocol type, tcp : // or serial : //
            string port = null; // the TCP port

            if (null == (object)aReaderURI)
            { // reader address is not specified.
                aReaderURI = "TCP://127.0.0.1:2189";
            }
            // the format of URI string: "protocol://address:port#ReaderID"
            // for example: "TCP://127.0.0.1:2189#COM1"
            // Get Protocol Type, TCP or SERIAL
            if ((end = aReaderURI.IndexOf("://")) > 0)
            {
                // "://" must appear after at least one character, otherwise INVALID_READERURI is
                // thrown. The scheme is compared in upper case, so "tcp" and "Tcp" both match; an
                // unrecognised scheme leaves iProtocolType unset.
                proto = aReaderURI.Substring(0, end);
                end = end + "://".Length;

                // Check the protocol
                if (proto.ToUpper().Equals("tcp".ToUpper()))
                {
                    port = null;
                    connInfo.iProtocolType = PROTOCOL_TCP;
                    // The search for ':' starts after "://", so the colon of the scheme is not
                    // mistaken for the port separator.
                    sep = aReaderURI.IndexOf(':', end);
                    if (sep > 0)
                    {
                        connInfo.sAddress = aReaderURI.Substring(end, sep - end);
                        sep++;

                        int tmpIdx = aReaderURI.IndexOf('#', sep);
                        // With no '#', everything after the colon is the port and sReaderID stays
                        // null.
                        if (tmpIdx > 0)
                        {
                            port = aReaderURI.Substring(sep, tmpIdx - sep);
                            connInfo.sReaderID = aReaderURI.Substring(tmpIdx);
                        }
                        else
                        {
                            port = aReaderURI.Substring(sep);
                        }

                    }
                    else
                    {
                        // Without a colon, the whole remainder, including any "#..." part, becomes
                        // the address and the default port is used.
                        connInfo.sAddress = aReaderURI.Substring(end);
                    }
                    if (0 == connInfo.sAddress.Length)
                    {
                        throw new BasicReaderException(BasicReaderException.INVALID_READERURI);
                    }
                    if (null != port)
                    {
                        try
                        {
                            connInfo.iPortNumber = int.Parse(port);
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
                else if (proto.ToUpper().Equals("serial".ToUpper()))
                {
                    connInfo.iProtocolType = PROTOCOL_SERIAL;
                    connInfo.sAddress = aReaderURI.Substring(end);

                    if (0 == connInfo.sAddress.Length)
                    {
                        throw new BasicReaderException(BasicReaderException.INVALID_READERURI);
                    }
                }
            }
            else
            {
                throw new BasicReaderException(BasicReaderException.INVALID_READERURI);
            }
        }

        /// <summary>
        /// Sends only the EOF terminator and waits for the reader's reply to that empty line,
        /// returning its length. Without a connection it returns 0 without sending; hasError is not
        /// checked.
        /// </summary>
        private int emptyCommandResponse(byte[] response)
        {
            int iRealRespLen = 0;
            lock (this)
            {
                if (!readThreadAlive) throw new BasicReaderException(BasicReaderException.THE_READ_THREAD_IS_DEAD);

                if (null != conn)
                {
                    responseBuffer.prepareResponse(response);

                    // Send Command
                    conn.send(BRIConstants.EOF);

                    // Wait response
                    iRealRespLen = responseBuffer.waitResponse(m_DefaultResponseTimeout);
                }
            }
            return iRealRespLen;
        }
        private void commandWithDelayNoResponse(string command)
        {
            lock (this)
            {
                if (!readThreadAlive) throw new BasicReaderException(BasicReaderException.THE_READ_THREAD_IS_DEAD);

                if (null != conn)
                {
                    // The command body goes out through sendWithDelay and the EOF terminator
                    // through a plain send; nothing waits for a reply.
                    conn.sendWithDelay(SupportClass.ToByteArray(command));
                    conn.send(BRIConstants.EOF);
                }
            }
        }
        private void commandWithDelayNoResponse(byte[] command)
        {
            lock (this)
            {
                if (!readThreadAlive) throw new BasicReaderException(BasicReaderException.THE_READ_THREAD_IS_DEAD);

                if (null != conn)
                {
                    conn.sendWithDelay(command);
                    conn.send(BRIConstants.EOF);
                }
            }
        }
        /// <summary>
        /// Like the byte form of Execute, but the body is sent with sendWithDelay and the default
        /// timeout is used. The error flag and the reader status replies are not checked; it
        /// returns the reply length, or 0 when there is no connection.
        /// </summary>
        private int commandWithDelayResponse(byte[] command, byte[] response)
        {
            int iRealRespLen = 0;
            lock (this)
            {
                if (!readThreadAlive) throw new BasicReaderException(BasicReaderException.THE_READ_THREAD_IS_DEAD);

                if (null != conn)
                {
                    responseBuffer.prepareResponse(response);

                    // Send Command
                    conn.sendWithDelay(command);
                    conn.send(BRIConstants.EOF);

                    // Wait response
                    iRealRespLen = responseBuffer.waitResponse(m_DefaultResponseTimeout);
                }
            }
            return iRealRespLen;
        }
        private void initReader()
        {
            // Only serial links are configured; on TCP this does nothing. The order is: an empty
            // line, checksum off, TTY on, echo off, with a 2 pause after each step.
            if (BasicBRIReader.PROTOCOL_SERIAL == this.connInfo.iProtocolType)
            {
                // Checksum off, TTY on and echo off on serial
                try
                {
                    emptyCommandResponse(nominalResponse);
                    // Give a short break
                    System.Threading.Thread.Sleep(2);

                    commandWithDelayResponse(CHKSUM_OFF, nominalResponse);
                    // Give a short break
                    System.Threading.Thread.Sleep(2);

                    commandWithDelayResponse(TTY_ON, nominalResponse);
                    // Give a short break
                    System.Threading.Thread.Sleep(2);

                    commandWithDelayResponse(ECHO_OFF, nominalResponse);
                    // Give a short break
                    System.Threading.Thread.Sleep(2);
                }
                catch (BasicReaderException e)
                {
                    // WRONG_RESPONSE_LENGTH is ignored and ends the remaining steps without
                    // failing Open; any other reader error is logged and rethrown, so Open fails.
                    if (BasicReaderException.WRONG_RESPONSE_LENGTH != e.ErrorCode)
                    {
                        logger.logTrace("BasicBRIReader - initReader error, " + e.Message,
                            LoggerOptions.TraceSeverityLevels.ERROR);
                        throw e;
                    }
                    // otherwise the reader may have been opened and initialized successfully
                }
                catch (System.Threading.ThreadInterruptedException e)
                {
                    SupportClass.WriteStackTrace(e, CFConsole.Error);
                } // try
            }
        }
        #endregion
        #endregion // Open - private
        #endregion // Methods
    }
}
//-------------------------
// $History$
//-------------------------
