namespace Intermec.DataCollection.RFID
{
	/// <summary>
	/// Reader that speaks only the EPC text format over TCP; opening sends a fixed greeting and
	/// requires the exact reply before any worker thread starts.
	/// </summary>
	public class BasicEPCReader:BasicBRIReader
	{
		private const string SENDER_HANDSHAKE_TEXTFORMAT = "RPS110T1T1NA0000END1";
		private const string SENDER_HANDSHAKE_XMLFORMAT = "RPS110X1X1NA0000END1";
		
		/// <summary>
		/// The mixed-format greetings are defined here but the SenderHandshakeMsg property always
		/// returns the text-format greeting.
		/// </summary>
		private const string SENDER_HANDSHAKE_T1X1 = "RPS110T1X1NA0000END1";
		private const string SENDER_HANDSHAKE_X1T1 = "RPS110X1T1NA0000END1";
		
		/// <summary>
		/// The reply is compared case-insensitively and must match in full; its length also sets
		/// how many bytes the handshake waits for.
		/// </summary>
		private const string RECEIVER_HANDSHAKE_TEXTFORMAT = "RPR1OK10T1T1OK00END1";
		
		private System.String SenderHandshakeMsg
		{
			get
			{
				return SENDER_HANDSHAKE_TEXTFORMAT;
			}
			
		}
		private System.String ReceiverHandshakeMsg
		{
			get
			{
				return RECEIVER_HANDSHAKE_TEXTFORMAT;
			}
			
		}
		
		//--------------------------------------------------------------------------
		/// <summary> Open a connection to a RFID reader.
		/// 
		/// Clients should always call SetMessageFormat(MSG_FORMAT_EPCTEXT, MSG_FORMAT_EPCTEXT) when
		/// a BasicEPCReader instance is created. 
		/// 
		/// </summary>
		///  <param name="OwnerCaller">Calling UI Form object</param>
		//--------------------------------------------------------------------------
		public BasicEPCReader(System.Windows.Forms.Control OwnerCaller):base(OwnerCaller)
		{
			// Both formats are fixed to EPCTEXT so SetMessageFormat, which rejects anything else,
			// agrees with the starting state.
			m_CommandFormat = IBasicRFIDReader_Fields.MSG_FORMAT_EPCTEXT;
			m_ResponseFormat = IBasicRFIDReader_Fields.MSG_FORMAT_EPCTEXT;
			// Used when the URI names no port; the two-argument constructor leaves this field to
			// the base class.
			m_DefaultTCPPort = 4684;
		}
		
		//--------------------------------------------------------------------------
		/// <summary> Open a connection to a RFID reader.
		/// 
		/// Clients should always call SetMessageFormat(MSG_FORMAT_EPCTEXT, MSG_FORMAT_EPCTEXT) when
		/// a BasicEPCReader instance is created. 
		/// 
		/// </summary>
		/// <param name="OwnerCaller">Calling UI Form object</param>
		/// 
		/// <param name="aReadBufferSize">Storage capacity of the internal Read Thread buffer in bytes
		/// 
		/// </param>
		//--------------------------------------------------------------------------
		public BasicEPCReader(System.Windows.Forms.Control OwnerCaller, int aReadBufferSize):base(OwnerCaller, aReadBufferSize)
		{
			m_CommandFormat = IBasicRFIDReader_Fields.MSG_FORMAT_EPCTEXT;
			m_ResponseFormat = IBasicRFIDReader_Fields.MSG_FORMAT_EPCTEXT;
		}
		
		//--------------------------------------------------------------------------
		/// <summary> Open a connection to the RFID reader.
		/// 
		/// aReaderURI string consists of "bri:" followed by a relative reference string. 
		/// 
		/// For BasicEPCReader, the relative reference portion should consist 
		/// of at least "<protocol>:<portname>".
		/// 
		/// While BasicEPCReader will ignore any extra params which are specified, 
		/// it is recommended that aReaderURI be of the form:
		/// bri://<protocol>:<portname>[;<params_list>]
		/// 
		/// where <params_list> consists of <name>=<val> pairs delimited by
		/// semicolons. Eg:
		/// "bri://tcp:192.168.168.20"
		/// "bri://tcp:192.168.168.20:80"
		/// "bri://rs232:COM1"
		/// "bri://rs232:COM1;baudrate=9600"
		/// 
		/// 
		/// </summary>
		/// <param name="aReaderURI">
		/// 
		/// </param>
		//--------------------------------------------------------------------------
		public override void  Open(System.String aReaderURI)
		{
			
			// A second Open on a live instance is refused instead of replacing the connection and
			// its threads.
			if (conn != null)
				throw new BasicReaderException(BasicReaderException.BEX_READER_ALREADY_OPEN);
			
			//----------------------------------------------------------------
			//   Allocate space for storing connection state info
			//----------------------------------------------------------------
			connInfo = new BasicBRIReader.ConnectionInfo(this);
			
			//----------------------------------------------------------------
			//   parse the URL into a ConnectionInfo structure   
			//----------------------------------------------------------------
			parseURI(aReaderURI);
			
			// open the connection
			openConnection();
		}
		
		/// <summary>
		/// Any pair other than EPCTEXT/EPCTEXT throws; a matching pair changes nothing, since the
		/// fields already hold EPCTEXT.
		/// </summary>
		public override void  SetMessageFormat(int aCmdFormat, int aRespFormat)
		{
			//
			// Override BasicBRIReader's default implementation.  This class
			// only supports the EPCTEXT format; fail any other selections.
			//
			if (aCmdFormat != IBasicRFIDReader_Fields.MSG_FORMAT_EPCTEXT || aRespFormat != IBasicRFIDReader_Fields.MSG_FORMAT_EPCTEXT)
				throw new BasicReaderException(BasicReaderException.BEX_MSG_FORMAT_UNSUPPORTED);
		}
		
		
		//--------------------------------------------------------------------------
		// Reconnects to the reader specified by connInfo and handshakes
		// with it.
		//--------------------------------------------------------------------------
		internal override IReaderConnection reopen()
		{
			//  Reopen the connection
			conn = base.reopen();
			
			//  reconnect succeeded  
			if (conn != null)
			{
				// A failed or erroring handshake is only logged, so reopen still returns the
				// connection, unlike openConnection, which throws.
				try
				{
					// Start the handshake
					if (!handshake(SenderHandshakeMsg, ReceiverHandshakeMsg))
					{
						logger.logTrace("BasicEPCReader - reopen handshaking failed", BasicBRIReader.LoggerOptions.TraceSeverityLevels.ERROR);
					}
				}
				catch (BasicReaderException bex)
				{
					logger.logTrace("BasicEPCReader - reopen handshaking error, " + bex.Message, BasicBRIReader.LoggerOptions.TraceSeverityLevels.ERROR);
				}
			}
			return conn;
		}
		
		//--------------------------------------------------------------------------
		//   Handshaking with RFID module 
		//--------------------------------------------------------------------------
		private bool handshake(System.String aSenderHandshakeMsg, System.String aExpectedResponse)
		{
			byte[] responseMsg;
			int bytesRead;
			int bytesReceived;
			// Holding the lock keeps the send and the reply read together, so no other caller on
			// this instance can interleave traffic between them.
			lock (this)
			{
				// connection must be created before handshaking
				if (conn == null)
					throw new BasicReaderException(BasicReaderException.BEX_NO_CONNECTION);
				
				// create response buffer
				responseMsg = new byte[aExpectedResponse.Length];
				bytesRead = 0;
				
				// send the handshake message
				conn.send(SupportClass.ToByteArray(aSenderHandshakeMsg));
				
				// read the response
				while (bytesRead < responseMsg.Length)
				{
					// The cast assumes a TCP connection, which holds because openConnection only
					// creates TCPReaderConnection. A negative count ends the read early, which
					// leaves a short reply.
					bytesReceived = ((TCPReaderConnection)conn).receive(responseMsg, bytesRead, responseMsg.Length - bytesRead, DefaultResponseTimeout);
					if (bytesReceived < 0)
						break;
					// The receive may return fewer bytes than asked, so the loop resumes at the
					// next offset until the full reply length is filled.
					bytesRead += bytesReceived;
				}
			}
			
			// compare response with expected
			if (bytesRead == responseMsg.Length)
			{
				System.String temp = SupportClass.ToString(responseMsg);
				return temp.ToUpper().Equals(aExpectedResponse.ToUpper());
			}
			else
				return false;
		}
		
		//--------------------------------------------------------------------------
		//   Open connection using the ConnectionInfo structure
		//--------------------------------------------------------------------------
		private void  openConnection()
		{
			int protocolType = connInfo.iProtocolType;
			
			// open a connection to the RFID reader
			switch (protocolType)
			{
				// Protocol type 1 is the only transport handled; any other value, including an
				// RS232 URI, fails with BEX_UNSUPPORTED_TRANSPORT.
				case 1: 
					conn = new TCPReaderConnection(connInfo.sAddress, connInfo.iPortNumber, logger);
					conn.open();
					break;
				
				default: 
					throw new BasicReaderException(BasicReaderException.BEX_UNSUPPORTED_TRANSPORT); 
				
			}
			
			// handshake with the RFID hardware
			if (handshake(SenderHandshakeMsg, ReceiverHandshakeMsg))
			{
				// create event queue and processors
				eventQueue = new EventQueue(this);
				// The queue and both processors are created only after a good handshake, so a
				// failed open leaves none of them behind.
				eventProcessor = new EventProcessor(this);
				readProcessor = new ReadProcessor(this);
				
				// prepare to receive BRI TAG Events (Read Thread)
				ReadThreadStatus = false;
				readProcessor.start();
				// wait, but limit the wait to 10 sec
				try
				{
					// 100 polls of 100 ms each give a 10 s limit; TimeSpan ticks are 100 ns, so
					// 10000 * 100 ticks is 100 ms.
					int cnt = 100;
					while (!ReadThreadStatus && cnt-- > 0)
					{
						System.Threading.Thread.Sleep(new System.TimeSpan((System.Int64) 10000 * 100));
					}
					
					if (!ReadThreadStatus)
						throw new BasicReaderException(BasicReaderException.BEX_READ_THREAD_FAILED_STARTUP);
					else
						System.Console.WriteLine("Read Thread startup time = {0}ms", (100 - cnt) * 100);
				}
				catch (System.Exception e)
				{
					// The stack trace is written, then the same exception is thrown again so the
					// caller of Open still gets the failure.
					SupportClass.WriteStackTrace(e, CFConsole.Error);
					throw e;
				}
				
				// prepare to receive Sync Device Control Event (Event Thread)
				EventThreadStatus = false;
				eventProcessor.start();
				// wait, but limit the wait to 10 sec
				try
				{
					int cnt = 100;
					while (!EventThreadStatus && cnt-- > 0)
					{
						System.Threading.Thread.Sleep(new System.TimeSpan((System.Int64) 10000 * 100));
					}
					
					if (!EventThreadStatus)
						throw new BasicReaderException(BasicReaderException.BEX_EVENT_THREAD_FAILED_STARTUP);
					else
						System.Console.WriteLine("Event Thread startup time = {0}ms", (100 - cnt) * 100);
				}
				catch (System.Exception e)
				{
					SupportClass.WriteStackTrace(e, CFConsole.Error);
					throw e;
				}
			}
			else
			{
				// handshake failed; fail openConnection
				conn.close();
				conn = null;
				throw new BasicReaderException(BasicReaderException.BEX_READER_HANDSHAKE_FAILED);
			}
		}
		
		/// <summary>
		/// End-of-message marker for this reader, the "&gt;" prompt character.
		/// </summary>
		internal static readonly byte[] EOM = SupportClass.ToByteArray(">");
	}
}
