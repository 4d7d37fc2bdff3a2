namespace Intermec.DataCollection.RFID
{
	using System;
	using System.Collections;
	using System.Net.Sockets;
	using System.Threading;
	
	using Control = System.Windows.Forms.Control;
	using Environment = System.Environment;
	using CFConsole = System.Console;
	
	// Summary:
	//	The BasicBRIReader class provide method to work with BRI messages. This is
	//  the base class for all RFID Readers.
	#region BasicBRIReader
	public class BasicBRIReader : IBasicRFIDReader
	{ // HEADER SECTION


		/// <summary>Delegate which puts incoming events into a queue and posts a message
		/// to the receiving thread.</summary>
		internal delegate void  fireEvent(System.Object sender, BasicReaderEventArgs evtargs);

		/// <summary>Delegate which puts incoming events into a queue and posts a message
		/// to the receiving thread.</summary>
		internal fireEvent MyDelegateFire;

		/// <summary>Reader connection</summary>
		internal IReaderConnection conn;

		/// <summary>Synchrounous command/responses buffer</summary>
		internal ResponseBuffer responseBuffer;

		/// <summary>Event queue</summary>
		internal System.Collections.ArrayList eventQueue;

		internal System.Threading.AutoResetEvent QueueEvent;

		/// <summary>Event queue and thread that sends events to listeners</summary>
		internal EventProcessor eventProcessor;

		/// <summary>Connection Information</summary>
		protected internal ConnectionInfo connInfo;

		/// <summary>Default TCP port of the reader</summary>
		protected internal int m_DefaultTCPPort;

		/// <summary>Logger</summary>
		internal Logger logger;

		/// <summary>Control</summary>
		internal Control OwnerCtrl;

		/// <summary>Thread status access</summary>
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
		/// <summary>Thread status access</summary>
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

		/// <summary>Read thread and event thread flags.</summary>
		private bool readThreadAlive;
		private bool EventThreadAlive;

		/// <summary>BRI Reader Read thread</summary>
		internal ReadProcessor readProcessor;

		/// <summary>Event handlers</summary>
		/// <summary>For receiving DCE events</summary>
		[Obsolete("You shouldn't use this EventHandler anymore. Use the ReaderEvent instead")] 
		public event DCE_EventHandler EventHandlerDCE;

		/// <summary>For receiving CenterTrigger events</summary>
		[Obsolete("You shouldn't use this EventHandler anymore. Use the ReaderEvent instead")] 
		public event CenterTrigger_EventHandler EventHandlerCenterTrigger;

		/// <summary>For receiving Radio events</summary>
		[Obsolete("You shouldn't use this EventHandler anymore. Use the ReaderEvent instead")] 
		public event Radio_EventHandler EventHandlerRadio;

		/// <summary>For receiving GPIO events</summary>
		[Obsolete("You shouldn't use this EventHandler anymore. Use the ReaderEvent instead")] 
		public event GPIO_EventHandler EventHandlerGPIO;

		/// <summary>For receiving Tag events</summary>
		[Obsolete("You shouldn't use this EventHandler anymore. Use the ReaderEvent instead")] 
		public event Tag_EventHandler EventHandlerTag;
			
		/// <summary>For receiving Overflow events</summary>
		[Obsolete("You shouldn't use the EventHandlerOverflow anymore.")]
		public event Overflow_EventHandler EventHandlerOverflow;
			
		/// <summary>For receiving reader events</summary>
		public event BasicEvent ReaderEvent;
			
		
		/// <summary>Local logfile name access</summary>
		private string LogFilename
		{
			get
			{
				return sLogFileName;
			}
			
		}

		/// <summary>Initializes owner control and default settings</summary>
		/// <param name="OwnerCaller">Owner control</param>
		private void  InitBlock(Control OwnerCaller)
		{
			OwnerCtrl = OwnerCaller;
			m_DefaultTCPPort = 2189;
		}
		
		/// <summary>BasicBRIReader default constructor, with no Logging capabilities.</summary>
		/// <param name="OwnerCaller">The main form in this case is primarily necessary
		/// to get a handle for invoking in order to build events to the application.
		/// See documentation- Important Notes about Form Events Processing in .NET.</param>
		/// <seealso cref="BasicBRIReader.BasicBRIReader(Control, LoggerOptions)">
		/// For a complete constructor call which can be configured to use the debug
		/// capabilities.</seealso>
		public BasicBRIReader(Control OwnerCaller) : this(OwnerCaller, null)
		{
		}

		/// <summary>Minimal read buffer size - this size is calculated based on test results </summary>
		private static readonly int MINIMAL_READ_BUFFER_SIZE = 5000; // this size is calculated based on test results 

		/// <summary>Minimal event queue size</summary>
		private static readonly int MINIMAL_EVENT_QUEUE_SIZE = 50;

		/// <summary>Minimal response timeout size</summary>
		private static readonly int MINIMAL_RESPONSE_TIMEOUT = 10000;
		
		/// <summary>ULTRALITE s command format: BRI </summary>
		protected internal int m_CommandFormat = IBasicRFIDReader_Fields.MSG_FORMAT_BRI;
		
		/// <summary>ULTRALITE s command response format: BRI </summary>
		protected internal int m_ResponseFormat = IBasicRFIDReader_Fields.MSG_FORMAT_BRI;
		
		/// <summary>ULTRALITE s reader default response timeout</summary>
		protected internal int m_DefaultResponseTimeout = 10000;
		
		/// <summary>ULTRALITE s read buffer size</summary>
		protected internal int m_ReadBufferSize = 16384; // this size is calculated based on test result
		
		///<summary>Event queue size</summary>
		protected int m_EventQueueSize = 50;

		/// <summary>Auto poll trigger events</summary>
		internal bool m_fAutoPollTriggerEvents = true;
		
		/// <summary>Protocol Constants </summary>
		protected internal const int PROTOCOL_UNKNOWN = 0;
		protected internal const int PROTOCOL_TCP = 1;
		protected internal const int PROTOCOL_SERIAL = 2;
		
		/// <summary>BasicBRIReader constructor, can debug logging capabilities.</summary>
		/// <param name="OwnerCaller">The main form in this case is primarily necessary
		/// to get a handle for invoking in order to build events to the application.
		/// See documentation- Important Notes about Form Events Processing in .NET
		/// for more info</param>
		/// <param name="aOpts">This parameter is used to configure the debuging abilities
		/// of the BasicReader, BRIReader classes.</param>
		public BasicBRIReader(Control OwnerCaller, LoggerOptions aOpts)
		{
			InitBlock(OwnerCaller);

			initialize(aOpts);
		}

		/// <summary>BasicBRIReader Constructor allows to set a client buffer size</summary>
		/// <param name="OwnerCaller">The main form in this case is primarily necessary
		/// to get a handle for invoking in order to build events to the application.</param>
		/// <param name="aReadBufferSize">client buffer size</param>
		public BasicBRIReader(Control OwnerCaller, int aReadBufferSize) : this(OwnerCaller, aReadBufferSize, null)
		{
		}

		/// <summary>BasicBRIReader Constructor allows to set a client buffer size</summary>
		/// <param name="OwnerCaller">The main form in this case is primarily necessary
		/// to get a handle for invoking in order to build events to the application.</param>
		/// <param name="aReadBufferSize">client buffer size</param>
		/// <param name="aOpts">This parameter is used to configure the debuging abilities
		/// of the BasicReader, BRIReader classes, or the underlying logger.</param>
		public BasicBRIReader(Control OwnerCaller, int aReadBufferSize, LoggerOptions aOpts)
		{
			InitBlock(OwnerCaller);

			if (aReadBufferSize > MINIMAL_READ_BUFFER_SIZE)
				m_ReadBufferSize = aReadBufferSize;
			else
				m_ReadBufferSize = MINIMAL_READ_BUFFER_SIZE; // minimal buffer size

			initialize(aOpts);
		}

		/// <summary>BasicBRIReader Constructor allows to set a client buffer size</summary>
		///  <param name="OwnerCaller">The main form in this case is primarily necessary
		/// to get a handle for invoking in order to build events to the application.</param>
		/// <param name="aReadBufferSize">client buffer size</param>
		/// <param name="aEventQueueSize">event queue size</param>
		public BasicBRIReader(Control OwnerCaller, int aReadBufferSize, int aEventQueueSize) : this(OwnerCaller, aReadBufferSize, aEventQueueSize, null)
		{
		}
		
		/// <summary>BasicBRIReader Constructor allows to set a client buffer size</summary>
		/// <param name="OwnerCaller">The main form in this case is primarily necessary
		/// to get a handle for invoking in order to build events to the application.</param>
		/// <param name="aReadBufferSize">client buffer size</param>
		/// <param name="aEventQueueSize">event queue size</param>
		/// <param name="aOpts">This parameter is used to configure the debuging abilities
		/// of the BasicReader, BRIReader classes, or the underlying logger.</param>
		public BasicBRIReader(Control OwnerCaller, int aReadBufferSize, int aEventQueueSize, LoggerOptions aOpts)
		{
			InitBlock(OwnerCaller);

			if (aReadBufferSize > MINIMAL_READ_BUFFER_SIZE)
				m_ReadBufferSize = aReadBufferSize;
			else
				m_ReadBufferSize = MINIMAL_READ_BUFFER_SIZE; // minimal buffer size
			
			if (aEventQueueSize > MINIMAL_EVENT_QUEUE_SIZE)
				m_EventQueueSize = aEventQueueSize;
			else
				m_EventQueueSize = MINIMAL_EVENT_QUEUE_SIZE; // minimal buffer size
			
			initialize(aOpts);
		}
		
		/// <summary>Opens a connection with a Reader at default address and service
		///</summary>
		/// <exception cref="BasicReaderException"> If something goes wrong </exception>
		public virtual void  Open()
		{
			Open(null);
		}
		
		/// <summary>Opens a connection with a Reader at specified address and service</summary>
		/// <param name="aReaderURI">IP address and service/port in the format Socket://localhost:2189</param>
		/// <exception cref="BasicReaderException"> If something goes wrong </exception>
		public virtual void  Open(string aReaderURI)
		{
			if (null != conn)
				throw new BasicReaderException(BasicReaderException.BEX_READER_ALREADY_OPEN);
			
			// parse connection info
			connInfo = new ConnectionInfo(this);

			parseURI(aReaderURI);
			
            switch (connInfo.iProtocolType)
            {
                case PROTOCOL_TCP:

                    // opens TCP connection
                    conn = new TCPReaderConnection(connInfo.sAddress, connInfo.iPortNumber, logger);

                    break;
                case PROTOCOL_SERIAL:
                    // opens Serial port connection
                    conn = new SerialReaderConnection(connInfo.sAddress, logger);

                    break;
                default:
                    throw new BasicReaderException(BasicReaderException.BEX_UNSUPPORTED_TRANSPORT);
            }
            // A connection that fails to open is dropped, so a later Open can try again.
            try
            {
                conn.open();
            }
            catch
            {
                conn = null;
                throw;
            }

            eventQueue = new System.Collections.ArrayList(EventQueueSize);
            QueueEvent = new System.Threading.AutoResetEvent(false);
			
            // Creates the event processor thread
            eventProcessor = new EventProcessor(this);
			
			
            // Creates the read processor thread
            readProcessor = new ReadProcessor(this);
			
            // Starts the read thread
            ReadThreadStatus = false;
            readProcessor.start();
			
            // wait for read thread to be ready
            try
            {
                // Polls every 10 ms up to 1000 times, so the read thread gets about 10 seconds;
                // the count left over gives the startup time logged below, e.g. 37 polls left 963,
                // so (1000 - 963) * 10 = 370 ms.
                int timeout = 1000; // 10 seconds time out
                while (!ReadThreadStatus && 0 < timeout--)
                    System.Threading.Thread.Sleep(10);
				
                if (!ReadThreadStatus)
                    throw new BasicReaderException(BasicReaderException.BEX_READ_THREAD_FAILED_STARTUP);
                else
                    logger.logTrace("Read Thread startup time = " + ((1000 - timeout) * 10) + "ms", LoggerOptions.TraceSeverityLevels.DEBUG);
            }
            catch (System.Exception e)
            {
                SupportClass.WriteStackTrace(e, CFConsole.Error);
                throw e;
            }
            
            // Initializes the reader
            initReader();
            
            // The event thread starts only after initReader, so no queued event reaches the
            // application while the serial link is still being set up.
            EventThreadStatus = false;
            eventProcessor.start();
            
            // wait for event thread to be ready
            try
            {
                // Same 10 second budget as the read thread wait: 1000 polls of 10 ms each.
                int timeout = 1000; // 10 seconds time out
                while (!EventThreadStatus && 0 < timeout--)
                    System.Threading.Thread.Sleep(10);
				
                if (!EventThreadStatus)
                    throw new BasicReaderException(BasicReaderException.BEX_EVENT_THREAD_FAILED_STARTUP);
                else
                    logger.logTrace("Event Thread startup time = " + ((1000 - timeout) * 10) + "ms", LoggerOptions.TraceSeverityLevels.DEBUG);
            }
            catch (System.Exception e)
            {
                SupportClass.WriteStackTrace(e, CFConsole.Error);
                throw e;
            }

            // Trying to turn the 'center button' to true
            RFIDCenterButtonEnable();
		}
		
		/// <summary>Disconnects from the RFID reader device</summary>
		public virtual void  Close()
		{
            // The event thread is stopped and joined before the read thread, so no event is
            // delivered while the connection is being torn down. It is joined before this lock is
            // taken: re-arming the trigger after an event takes the same lock, and the join would
            // otherwise wait for it forever.
            EventProcessor events = eventProcessor;
            if (events != null)
            {
                events.stop();
                if (events.myThread != null)
                    events.myThread.Join();
                eventProcessor = null;
            }

            lock (this)
            {
                try
                {
                    if (readProcessor != null && this.connInfo != null)
                    {
                        readProcessor.stop();
                        // The reader settings are restored and the link is closed only in BRI
                        // format; in any other format the connection object is left as it is.
                        if (IBasicRFIDReader_Fields.MSG_FORMAT_BRI == GetCommandFormat())
                        {
                            // Undoes what initReader set on a serial link: checksum off, then echo
                            // back on, so the reader is left in its interactive state.
                            if (PROTOCOL_SERIAL == connInfo.iProtocolType)
                            {
                                if (conn != null)
                                {
                                    // restore original reader status
                                    conn.send(CHKSUM_OFF);
                                    conn.send(BRIConstants.EOF);
                                    conn.send(ECHO_ON);
                                    conn.send(BRIConstants.EOF);

                                    // close resources
                                    // close serial port connection
                                    try
                                    {
                                        // Gives the reader 1.5 seconds to take in the restore
                                        // commands before the port is closed.
                                        System.Threading.Thread.Sleep(1500);
                                        conn.close();
                                        conn = null;
                                    }
                                    catch (System.Exception e)
                                    {
                                        SupportClass.WriteStackTrace(e, CFConsole.Error);
                                    }
                                }
						
                            }
                            else if (PROTOCOL_TCP == connInfo.iProtocolType)
                            {
                                // Waits up to 4 x 250 ms = 1 second for the read thread to notice
                                // the stop before the socket is closed under it.
                                try
                                {
                                    // Wait for ReadProcessor
                                    int counter = 4;
                                    while (ReadThreadStatus && counter-- > 0)
                                    {
                                        System.Threading.Thread.Sleep(250);
                                    }

                                    // close TCP socket connection
                                    try
                                    {
                                        if (conn != null)
                                        {
                                            conn.close();
                                            conn = null;
                                        }
                                    }
                                    catch (System.Exception e)
                                    {
                                        this.logger.logTrace("BasicBRIReader - Close TCP connection exception: " + e.Message, LoggerOptions.TraceSeverityLevels.ERROR);
                                    }
                                }
                                catch (System.Exception e)
                                {
                                    SupportClass.WriteStackTrace(e, CFConsole.Error);
                                }
                            }
                        }

                    }
                }
                finally
                {
                    // reset connection info
                    connInfo = null;
                }
            }
		}

		/// <summary>BasicBRIReader - RFIDCenterButtonEnable</summary>
		/// <exception cref="None">Return true if the following command has been send to reader
		/// DCE BUTTON CENTER=ON
		/// otherwise return false.																														   
		/// </exception>
		private bool RFIDCenterButtonEnable()
		{
			bool ret = false;
			
			try
			{
				if (this.IsConnected)
				{
					String returnStr = this.Execute("DCE BUTTON CENTER=ON");
					// Any reply containing "ERR" counts as a refusal; exceptions are swallowed, so
					// this never throws.
					if (returnStr.IndexOf("ERR") == -1)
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
		
		/// <summary>Sends a command to Reader and waits for a reply.</summary>
		/// <param name="aCmdStr">Command message</param>
		/// <returns>Reader response message</returns>
		/// <exception cref="BasicReaderException"> If something goes wrong </exception>
		/// <seealso cref="BasicReaderException">- For error code meanings</seealso>
		public virtual System.String Execute(System.String aCmdStr)
		{
            lock (this)
            {
                return Execute(aCmdStr, m_DefaultResponseTimeout);
            }
		}
		
		/// <summary>Sends a command to Reader and waits for a reply.</summary>
		/// <param name="aCmdStr">Command message</param>
		/// <param name="aResponseTimeout">Waiting time for response</param>
		/// <returns>Reader response message</returns>
		/// <exception cref="BasicReaderException"> If something goes wrong </exception>
		/// <seealso cref="BasicReaderException">- For error code meanings</seealso>
		public virtual System.String Execute(System.String aCmdStr, int aResponseTimeout)
		{
            lock (this)
            {
                // there must be an active connection
                if (aCmdStr == null)
                    throw new BasicReaderException(BasicReaderException.BEX_ILLEGAL_ARGUMENT_EXCEPTION);

                if (conn == null)
                    throw new BasicReaderException(BasicReaderException.BEX_NO_CONNECTION);

                // A command sent without a live read thread would never get its reply, so it is
                // refused at once.
                if (!readThreadAlive)
                    throw new BasicReaderException(-52);

                // The timeout is never below 10000 ms; smaller values, zero and negative ones
                // included, are raised to that floor.
                if (aResponseTimeout < MINIMAL_RESPONSE_TIMEOUT)
                    aResponseTimeout = MINIMAL_RESPONSE_TIMEOUT;
			
				// The response slot is armed before the send, so a fast reply cannot arrive before
				// anyone is waiting for it.
				responseBuffer.prepareResponse(null);
				conn.send(SupportClass.ToByteArray(aCmdStr));
				// Every command is followed by the EOF terminator; without it the reader would not
				// treat the command as complete.
				conn.send(BRIConstants.EOF);
				responseBuffer.waitResponse(aResponseTimeout);

                // Error replies reported by the read thread come back to the caller as an
                // exception carrying the error code.
                if (responseBuffer.hasError)
                    throw new BasicReaderException(responseBuffer.brException.ErrorCode);

                return (responseBuffer.ResponseMessage);
            }
		}
		
		/// <summary>Sends a command to Reader and waits for a reply</summary>
		/// <param name="aCmdBuffer">array reference which holds the command message</param>
		/// <param name="aResponseBuffer">array reference which will hold the response</param>
		/// <returns>the size of the response message</returns>
		/// <exception cref="BasicReaderException">If something goes wrong</exception>
		/// <see cref="BasicReaderException">For error code meanings</see>
		public virtual int Execute(byte[] aCmdBuffer, byte[] aResponseBuffer)
		{
            lock (this)
            {
                return Execute(aCmdBuffer, aResponseBuffer, m_DefaultResponseTimeout);
            }
		}
		
		/// <summary>Sends a command to Reader and waits for a reply</summary>
		/// <param name="aCmdBuffer">array reference which holds the command message</param>
		/// <param name="aResponseBuffer">array reference which will hold the response</param>
		/// <param name="aResponseTimeout">Waiting time for response (in msec)</param>
		/// <returns>the size of the response message</returns>
		/// <exception cref="BasicReaderException">If something goes wrong</exception>
		/// <see cref="BasicReaderException">For error code meanings</see>
		public virtual int Execute(byte[] aCmdBuffer, byte[] aResponseBuffer, int aResponseTimeout)
		{
			int respSize;

            lock (this)
            {
                // there must be an active connection
                if (aCmdBuffer == null || aResponseBuffer == null)
                    throw new BasicReaderException(BasicReaderException.BEX_ILLEGAL_ARGUMENT_EXCEPTION);

                if (conn == null)
                    throw new BasicReaderException(BasicReaderException.BEX_NO_CONNECTION);

                if (!readThreadAlive)
                    throw new BasicReaderException(-52);

                if (aResponseTimeout < MINIMAL_RESPONSE_TIMEOUT)
                    aResponseTimeout = MINIMAL_RESPONSE_TIMEOUT;

				// build new response object
				responseBuffer.prepareResponse(aResponseBuffer);

				// send command to reader
				conn.send(aCmdBuffer);
				conn.send(BRIConstants.EOF);

				// wait response
				respSize = responseBuffer.waitResponse(aResponseTimeout);

                // process errors
                if (responseBuffer.hasError)
                    throw new BasicReaderException(responseBuffer.brException.ErrorCode);

                // The reader's timeout, busy and unavailable replies arrive as normal text, so
                // they are matched here and turned into exceptions; unavailable is matched with
                // SubCompare rather than compare.
                if (ResponseBuffer.compare(aResponseBuffer, respSize, BRIConstants.DCE_TIMEOUT) == 0)
                    throw new BasicReaderException(BasicReaderException.BEX_DCE_TIMEOUT_EXCEPTION);

                if (ResponseBuffer.compare(aResponseBuffer, respSize, BRIConstants.DCE_BUSY) == 0)
                    throw new BasicReaderException(BasicReaderException.BEX_DCE_BUSY_EXCEPTION);

                if (ResponseBuffer.SubCompare(aResponseBuffer, respSize, BRIConstants.DCE_UNAVAILABLE) == 0)
                    throw new BasicReaderException(BasicReaderException.BEX_READER_NOT_CONNECTED);

			
				return respSize;
            }
		}
		
		/// <summary>Gets or sets the default/generic response tineout for commands (in msecs).</summary>
		public int DefaultResponseTimeout
		{
			get
			{
				return m_DefaultResponseTimeout;
			}
				
			set
			{
				// Same 10000 ms floor as Execute, so the stored default is never below the
				// minimum.
				if (value < MINIMAL_RESPONSE_TIMEOUT)
					m_DefaultResponseTimeout = MINIMAL_RESPONSE_TIMEOUT;
				else
					m_DefaultResponseTimeout = value;
			}
			
		}
		/// <summary>Gets the current message command format</summary>
		/// <returns> the command format (MSG_FORMAT_BRI)
		///</returns>
		public virtual int GetCommandFormat()
		{
			return m_CommandFormat;
		}
		
		/// <summary>Gets the current message response format</summary>
		/// <returns> the command response format (MSG_FORMAT_BRI)
		///</returns>
		public virtual int GetResponseFormat()
		{
			return m_ResponseFormat;
		}
		
		/// <summary>Gets the current message command format</summary>
		/// <returns>the command format (CMD_MSG_BRI)</returns>
		public int CommandFormat
		{
			get
			{
				return m_CommandFormat;
			}
			
		}
		/// <summary>Gets the current message response format</summary>
		/// <returns>the command response format (BRI_MSG)</returns>
		public int ResponseFormat
		{
			get
			{
				return m_ResponseFormat;
			}
			
		}
		/// <summary>Gets the default TCP port (in reader) that BRI communications is present</summary>
		/// <returns>TCP Port number (see BRIConstants.DEFAULT_PORT_NUMBER)</returns>
		public int DefaultTCPPort
		{
			get
			{
				return m_DefaultTCPPort;
			}
			
		}
		
		/// <summary>Sets the message format that will be used for command and response messages.
		/// Only BRI messages are supported.</summary>
		/// <param name="aCmdFormat">Command format to use  (MSG_FORMAT_BRI)</param>
		/// <param name="aRespFormat">Response format to use (MSG_FORMAT_BRI)</param>
		/// <seealso cref="GetCommandFormat">To get the current command message format_</seealso>
		/// <seealso cref="GetResponseFormat">To get the current response message format</seealso>
		public virtual void  SetMessageFormat(int aCmdFormat, int aRespFormat)
		{
			// Only BRI is accepted for both formats; this never changes the stored formats and
			// only checks the arguments.
			if (aCmdFormat != IBasicRFIDReader_Fields.MSG_FORMAT_BRI || aRespFormat != IBasicRFIDReader_Fields.MSG_FORMAT_BRI)
				throw new BasicReaderException(BasicReaderException.BEX_MSG_FORMAT_UNSUPPORTED);
		}
		
		/// <summary>Gets the current read buffer size</summary>
		/// <returns> read buffer size</returns>
		public virtual int ReadBufferSize
		{
			get
			{
				return m_ReadBufferSize;
			}
		}
		
		/// <summary>Gets the current event queue size</summary>
		/// <returns> event queue size</returns>
		public virtual int EventQueueSize
		{
			get
			{
				return m_EventQueueSize;
			}
		}
		
		/// <summary> Sets internal controls for automatic polling of center trigger press/release events</summary>
		/// <param name="fEnabled">turn on/off</param>
		public void  SetAutoPollTriggerEvents(bool fEnabled)
		{
			m_fAutoPollTriggerEvents = fEnabled;
			if (fEnabled)
			{
				// Turning polling on sends TRIGGER=WAIT at once, so the next trigger press is
				// reported without waiting for a previous trigger event.
				readyForNextTriggerEvent();
			}
		}

		/// <summary>
		/// Closes the current connection and retries opening the same object every 2 seconds until
		/// it succeeds or Close clears connInfo. Returns null when there was no connection to begin
		/// with. Only BasicReaderException is caught inside the loop; any other exception ends it.
		/// </summary>
		internal virtual IReaderConnection reopen()
		{
			
			IReaderConnection oldConn = null;
			lock (this)
			{
				try
				{
					if (conn != null)
					{
						oldConn = conn;
						conn.close();
						conn = null;
					}
				}
                catch (System.Exception e)
                {
                    if ((int)logger.TraceSeverity <= (int)LoggerOptions.TraceSeverityLevels.WARNING)
                        CFConsole.Out.WriteLine("\nBasicBRIReader - reopen() closing connection error, " + e.Message);
				}
				// Without an earlier connection there is nothing to reopen.
				if (oldConn == null)
					return null;
			}
			// conn and connInfo are read here outside the lock; the lock is taken again after the
			// sleep.
			while (conn == null && connInfo != null)
			{
				try
				{
					System.Threading.Thread.Sleep(2000);
					lock (this)
					{
						// MUST come after sleep so that in the event
						// this object was closed, it doesn't connect
						if (connInfo != null)
						{
							// Reuses the connection object that was closed, so its address and
							// settings carry over.
							oldConn.open(); // may block
							conn = oldConn;
							
							logger.open(); //Send Initialize Message to log, although we are not actually closing log so we are just writting the header
							logger.logTrace("BasicBRIReader - reopen succeeded", LoggerOptions.TraceSeverityLevels.INFO);
						}
					}
				}
			    catch (BasicReaderException e)
			    {
					if ((int)logger.TraceSeverity <= (int)LoggerOptions.TraceSeverityLevels.WARNING)
						CFConsole.Out.WriteLine("\nBasicBRIReader reopen failed, " + e.Message);
				}
			}
			return conn;
		}
		
		/// <summary>Sends TRIGGER=WAIT</summary>
		internal virtual void  readyForNextTriggerEvent()
		{
			lock (this)
			{
				// Does nothing while disconnected or while polling is off; the reply goes into the
				// shared nominalResponse buffer and is not examined.
				if (null != conn && m_fAutoPollTriggerEvents)
				{
					Execute(BRIConstants.NEXTTRIGGER_COMMAND, nominalResponse, m_DefaultResponseTimeout);
				}
			}
		}
		/// <summary>
		/// Scratch reply buffer shared by the trigger and serial setup commands; the replies are
		/// never read, so sharing is harmless while calls are serialized by the lock.
		/// </summary>
		private byte[] nominalResponse = new byte[1000];

		
		/// <summary>Notifies handler of an incoming event </summary>
		/// <param name="sender">Object that sent the event</param>
		/// <param name="BR_event">Event that needs to be handled</param>
		internal void  fireAsyncEvent(System.Object sender, BasicReaderEventArgs BR_event)
		{
			try
			{
				// ReaderEvent gets every event type first; the older handlers below are still
				// served for each type.
				if (null!= ReaderEvent){
					ReaderEvent(this, BR_event);
				}
                switch (BR_event.EventType)
                {
                    case BasicReaderEventArgs.EventTypes.EVT_TRIGGER:
                        if (null != EventHandlerGPIO) EventHandlerGPIO(this, new EVT_GPIO_EventArgs(BR_event.EventData));
                        // The trigger must be re-armed after each trigger event, or only the first
                        // press would be reported.
                        if (m_fAutoPollTriggerEvents)
                        {
                            try
                            {
                                readyForNextTriggerEvent();
                            }
                            catch (BasicReaderException e)
                            {
                                logger.logTrace("BasicBRIReader - fireAsyncEvent sends triggerwait error, " + e.Message, LoggerOptions.TraceSeverityLevels.ERROR);
                            }
                        }
                        break;
                    case BasicReaderEventArgs.EventTypes.EVT_RADIO:
                        if (null != EventHandlerRadio) EventHandlerRadio(this, new EVT_Radio_EventArgs(BR_event.EventData));
                        break;
                    case BasicReaderEventArgs.EventTypes.EVT_DCE:
                        // if it is a center-trigger event, notify the center trigger handler
                        String[] arrayString = BR_event.EventData.Split(new char[] { ' ' });

                        if (( arrayString.Length == 3)
                            && ( arrayString[0] == BRIConstants.DCE_EVENT_BUTTON)
                            && ( arrayString[1] == BRIConstants.DCE_EVENT_BUTTON_CENTER)
                            && ( null!= EventHandlerCenterTrigger)
                            )
                        {
                            EVT_CenterTrigger_EventArgs.STATE state;
                            if(arrayString[2] == "1")
                                state = EVT_CenterTrigger_EventArgs.STATE.PULLED;
                            else
                                state = EVT_CenterTrigger_EventArgs.STATE.RELEASED;
                            this.EventHandlerCenterTrigger(this, new EVT_CenterTrigger_EventArgs(state));
                        }

                        if (null != EventHandlerDCE) EventHandlerDCE(this, new EVT_DCE_EventArgs(BR_event.EventData));
                        break;
                    case BasicReaderEventArgs.EventTypes.EVT_TAG:
                        if (null != EventHandlerTag) EventHandlerTag(this, new EVT_Tag_EventArgs(BR_event.EventData));
						break;
                    // After a reconnect the reader has lost the pending TRIGGER=WAIT, so it is
                    // sent again.
                    case BasicReaderEventArgs.EventTypes.EVT_READER_RECONNECTED:
                        if (m_fAutoPollTriggerEvents)
                        {
                            try
                            {
                                readyForNextTriggerEvent();
                            }
                            catch (BasicReaderException e)
                            {
                                logger.logTrace("BasicBRIReader - fireAsyncEvent sends triggerwait error, " + e.Message, LoggerOptions.TraceSeverityLevels.ERROR);
                            }
                        }
                        break;
                }

			}
            catch (InvalidOperationException e)
            {
                logger.logTrace("BasciBRIReader - fireAsyncEvent exception on event type: " + BR_event.EventType + " , Exception message: " + e.Message, LoggerOptions.TraceSeverityLevels.ERROR);
            }
            catch (SystemException e)
            {
                logger.logTrace("BasciBRIReader - fireAsyncEvent exception on event type: " + BR_event.EventType + " , Exception message: " + e.Message, LoggerOptions.TraceSeverityLevels.ERROR);
            }
        }
		
		#region ProtocolConnectionClasses
	
		#region ConnectionInfo
		protected internal class ConnectionInfo
		{
			private void  InitBlock(BasicBRIReader enclosingInstance)
			{
				this.enclosingInstance = enclosingInstance;
				iProtocolType = PROTOCOL_UNKNOWN;
			}
			private BasicBRIReader enclosingInstance;
			public BasicBRIReader Enclosing_Instance
			{
				get
				{
					return enclosingInstance;
				}
				
			}
			protected internal int iProtocolType;
			protected internal int iPortNumber;
			protected internal System.String sAddress;
			protected internal System.String sReaderID;

			public ConnectionInfo(BasicBRIReader enclosingInstance)
			{
				InitBlock(enclosingInstance);
			}
		}
		#endregion
		#endregion

		#region Logging Related Methods
		private static readonly byte[] CHKSUM_OFF = SupportClass.ToByteArray("ATTRIB CHKSUM=OFFC9");
		private static readonly byte[] ECHO_OFF = SupportClass.ToByteArray("ATTRIB ECHO=OFF");
		private static readonly byte[] TTY_ON = SupportClass.ToByteArray("ATTRIB TTY=ON");
		private static readonly byte[] ECHO_ON = SupportClass.ToByteArray("ATTRIB ECHO=ON");
		
		public class LoggerOptions
		{
			public bool LogEnable;
			public bool IDEConsoleEnable;
			public System.String LogFilePath;
			public bool ShowNonPrintableChars;
			public bool TimeStampEnable;
			public long MaxFileSize;
			public TraceSeverityLevels TraceSeverity;
			public String ReservedOptions;

			public enum TraceSeverityLevels { DEBUG = 1, INFO, WARNING, ERROR }

			public LoggerOptions()
			{
				LogEnable=true;
				IDEConsoleEnable=false;
				LogFilePath=null;
				ShowNonPrintableChars=true;
				TimeStampEnable=false;
				MaxFileSize = System.Convert.ToInt64("131072");
				TraceSeverity=TraceSeverityLevels.ERROR;
				ReservedOptions=null;
			}

			internal LogOptions.LogOptionsFromApp ToLogOptions()
			{
				LogOptions.LogOptionsFromApp lopts = new LogOptions.LogOptionsFromApp();
				
				lopts.LogEnable =LogEnable;
				lopts.IDEConsoleEnable =IDEConsoleEnable;
				lopts.LogFilePath =LogFilePath;
				lopts.ShowNonPrintableChars =ShowNonPrintableChars;
				lopts.TimeStampEnable =TimeStampEnable;
				lopts.MaxFileSize =MaxFileSize;
				lopts.ReservedOptions = ReservedOptions;

				return lopts;
			}
		}
		#endregion

		/// <summary>Local log file name</summary>
		internal String sLogFileName;

		/// <summary>if true, use only LF in log file</summary>
		internal bool fUnixEOL;

		#region priate members

		/// <summary>Creates Logger </summary>
		/// <param name="AppOptions">Pass parameter to Logger</param>
		private void  createLogger(LoggerOptions AppOptions)
		{
			// The logger is created only once per instance; later calls keep the existing one.
			if (null != logger)
			{
				return;
			}

			LogOptions optsFromFile = null;
            if (AppOptions != null)
            {
                optsFromFile = new LogOptions(AppOptions.ToLogOptions());
            }
            else
            {
                optsFromFile = new LogOptions(null);
            }

			if (optsFromFile.LogEnabled)
			{
				if ("FILE" == optsFromFile.LogType)
				{
					// The caller's options are updated to the size the log options actually
					// settled on, so the caller can see the value in effect.
					if (AppOptions != null && AppOptions.MaxFileSize != optsFromFile.MaxFileSizeLong)
						AppOptions.MaxFileSize = optsFromFile.MaxFileSizeLong;

					try
					{
                        fUnixEOL = false;
						logger = new FileLogger(optsFromFile.LogFilePath, fUnixEOL, optsFromFile.CodeTrace, optsFromFile.MaxFileSizeLong, optsFromFile.LogFormat, optsFromFile.TimeBase);

						if (AppOptions != null)
							logger.TraceSeverity=AppOptions.TraceSeverity;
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

			logger.open();
			if (optsFromFile != null && optsFromFile.LogEnabled && "FILE" == optsFromFile.LogType)
            {
				try
				{
					// Records the log file name when a FileLogger was created; if the fallback
					// Logger was used instead, the cast fails and the name stays unset.
					sLogFileName = ((FileLogger)logger).Filename;
				}
				catch
				{
				}
            }
		}
		
		/// <summary>Initializes Logger</summary>
		/// <param name="aOpts">Pass parameter to Logger</param>
		private void  initialize(LoggerOptions aOpts)
		{
			createLogger(aOpts);

			// The response buffer and event delegate exist from construction, before Open, so
			// Execute and event delivery have them once connected.
			responseBuffer = new ResponseBuffer(this);

            // initializes delegate
            MyDelegateFire = new fireEvent(this.fireAsyncEvent);
		}

		/// <summary>IsConnected</summary>
		/// <exception cref="none"> Return true if a TCP connection exist and Return false
		/// if no TCP connections exist.
		/// </exception>
        public bool IsConnected
        {
            get
            {
                // Connected means all three: a connection object, a physical link and a running
                // read thread.
                if ((conn == null) || !conn.IsPhyConnected() || !ReadThreadStatus)
                    return false;
                else
                    return true;
            }
        }

        internal virtual void parseURI(String aReaderURI)
        {
            int iPos, iPort;
            String sPort = null;
            String strProtocol = "://";

            if (aReaderURI == null)
                aReaderURI = "TCP://127.0.0.1:2189";

            // should "tcp://..." form should be used?
            iPos = aReaderURI.IndexOf(strProtocol);

            // The protocol must come before "://" and must not be empty; a URI with "://" at
            // position 0 is rejected as well.
            if (iPos > 0)
            {
                //
                // get protocol
                String strProt = aReaderURI.Substring(0, (iPos));
                iPos = iPos + strProtocol.Length;


#region Parse Connect String
                // The protocol name is matched without regard to case. An unknown protocol leaves
                // the type PROTOCOL_UNKNOWN, and Open then rejects it.
                if (strProt.ToUpper().Equals("tcp".ToUpper()))
                {
                    connInfo.iProtocolType = PROTOCOL_TCP;
                    iPort = aReaderURI.IndexOf(':', iPos);

                    if (iPort > 0)
                    {
                        connInfo.sAddress = aReaderURI.Substring(iPos, iPort - iPos);

                        iPort++;
                        int rest = aReaderURI.IndexOf('#', iPort);
                        if (rest > 0)
                        {
                            sPort = aReaderURI.Substring(iPort, rest - iPort);
                            connInfo.sReaderID = aReaderURI.Substring(rest);
                        }
                        else
                        {
                            sPort = aReaderURI.Substring(iPort);
                        }

                    }
                    else
                    {
                        connInfo.sAddress = aReaderURI.Substring(iPos);
                    }

                    if (connInfo.sAddress.Length == 0)
                        throw new BasicReaderException(BasicReaderException.BEX_MALFORMED_URI);

                    if (sPort != null)
                    {
                        try
                        {
                            // A port that is not a number falls back to 2189; an out-of-range
                            // value throws OverflowException, which is not caught here.
                            connInfo.iPortNumber = System.Int32.Parse(sPort);
                        }
                        catch (System.FormatException)
                        {
                            connInfo.iPortNumber = m_DefaultTCPPort;
                        }
                    }
                    else
                    {
                        connInfo.iPortNumber = m_DefaultTCPPort;
                        return;
                    }
                }
                else if (strProt.ToUpper().Equals("serial".ToUpper()))
                {
                    connInfo.iProtocolType = PROTOCOL_SERIAL;
                    // Everything after "://" is taken as the serial port name.
                    connInfo.sAddress = aReaderURI.Substring(iPos);
                    if (connInfo.sAddress.Length == 0)
                        throw new BasicReaderException(BasicReaderException.BEX_MALFORMED_URI);
                }
#endregion
            }
            else
                throw new BasicReaderException(BasicReaderException.BEX_MALFORMED_URI);
        }

        /// <summary>Workaround for Serial Port.</summary>
        /// <summary>Send empty <CR><LF> CMD message to reader</summary>
        /// <param name="response">For response buffer</param>
        /// <returns> command response size</returns>
        private int emptyCommandResponse(byte[] response)
        {
            int rlen = 0;
            lock (this)
            {
                if (!readThreadAlive)
                    throw new BasicReaderException(-52);

                if (conn != null)
                {
                    responseBuffer.prepareResponse(response);

                    // send command to reader
                    conn.send(BRIConstants.EOF);

                    // wait response
                    rlen = responseBuffer.waitResponse(m_DefaultResponseTimeout);
                }
                return rlen;
            }
        }

        /// <summary>Workaround for Serial Port.</summary>
        /// <summary>Send command string without any response checking.</summary>
        /// <param name="command"> only accept string message for compare</param>
        private void commandWithDelayNoResponse(String command)
        {
            lock (this)
            {
                if (!readThreadAlive)
                    throw new BasicReaderException(-52);

                if (conn != null)
                {
                    // Serial commands are sent with sendWithDelay; the EOF terminator is sent
                    // normally.
                    conn.sendWithDelay(SupportClass.ToByteArray(command));
                    conn.send(BRIConstants.EOF);
                }
            }
        }

        /// <summary>Workaround for Serial Port.</summary>
        /// <summary>Send command buffer without any response checking.</summary>
        /// <param name="command">only accept byte[] message for compare</param>
        private void commandWithDelayNoResponse(byte[] command)
        {
            lock (this)
            {
                if (!readThreadAlive)
                    throw new BasicReaderException(-52);

                if (conn != null)
                {
                    conn.sendWithDelay(command);
                    conn.send(BRIConstants.EOF);
                }
            }
        }

        /// <summary>Workaround for Serial Port.</summary>
        /// <summary>Send command buffer and waits for a reply.</summary>
        /// <param name="command">byte[] message</param>
        /// <returns>command response size</returns>
        private int commandWithDelayResponse(byte[] command, byte[] response)
        {
            int rlen = 0;
            lock (this)
            {
                if (!readThreadAlive)
                    throw new BasicReaderException(-52);

                if (conn != null)
                {
                    responseBuffer.prepareResponse(response);

                    // send command to reader
                    conn.sendWithDelay(command);
                    conn.send(BRIConstants.EOF);

                    // wait response
                    rlen = responseBuffer.waitResponse(m_DefaultResponseTimeout);
                }
                return rlen;
            }
        }

        /// <summary>Workaround for Serial Port.</summary>
        /// <summary>Initializes reader status</summary>
        private void initReader()
        {
            // Serial only: the empty command flushes any partial input, then checksum off, TTY on
            // and echo off. Close undoes checksum and echo.
            if (PROTOCOL_SERIAL == connInfo.iProtocolType)
            {
                try
                {
                    emptyCommandResponse(nominalResponse);
                    // A short 2 ms pause between steps, so each setting is applied before the next
                    // command arrives.
                    System.Threading.Thread.Sleep(2);

                    commandWithDelayResponse(CHKSUM_OFF, nominalResponse);
                    System.Threading.Thread.Sleep(2);

                    commandWithDelayResponse(TTY_ON, nominalResponse);
                    System.Threading.Thread.Sleep(2);

                    commandWithDelayResponse(ECHO_OFF, nominalResponse);
                    System.Threading.Thread.Sleep(2);

                }
                catch (BasicReaderException e)
                {
                    logger.logTrace("BasicBRIReader - initReader error, " + e.Message, LoggerOptions.TraceSeverityLevels.ERROR);
                    throw e;
                }
                catch (System.Exception e)
                {
                    SupportClass.WriteStackTrace(e, CFConsole.Error);
                    throw e;
                }
            }
        }
		#endregion
	}
	#endregion
}
