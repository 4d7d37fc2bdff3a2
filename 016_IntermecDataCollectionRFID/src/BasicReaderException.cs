/*
 * Exception type that carries a BEX_ integer error code next to its message. A constructor taking
 * only a code builds the text through getMessage, a constructor taking a message and a code keeps
 * both as given, and the private constructors fall back to BEX_ERROR. ErrorCode returns whatever
 * code the chosen constructor stored.
 */
namespace Intermec.DataCollection.RFID
{
	
	//------------------------------------------------------------------------------
	// <summary> This class is converted from BasicReaderException in Java.
	/// 
	//------------------------------------------------------------------------------
	
	public class BasicReaderException:System.Exception
	{
		/// <summary>
		/// Every code is negative, and the values are not in sequence. BEX_ERROR is the generic
		/// fallback used by the private constructors.
		/// </summary>
		public const int BEX_ERROR = - 1;
		public const int BEX_ILLEGAL_ARGUMENT_EXCEPTION = - 10;
		public const int BEX_DATA_TOO_LARGE_FOR_BUFFER = - 50;
		public const int BEX_READER_ALREADY_OPEN = - 51;
		public const int BEX_READ_THREAD_TERMINATED = - 52;
		public const int BEX_EVENT_THREAD_FAILED_STARTUP = - 44;
		public const int BEX_READ_THREAD_FAILED_STARTUP = - 45;
		public const int BEX_READER_HANDSHAKE_FAILED = - 53;
		public const int BEX_TIMEOUT_EXCEPTION = - 54;
		public const int BEX_DCE_TIMEOUT_EXCEPTION = - 55;
		public const int BEX_DCE_BUSY_EXCEPTION = - 56;
		public const int BEX_READER_NOT_CONNECTED = - 57;
		public const int BEX_EVENT_QUEUE_OVERFLOW = - 59;
		public const int BEX_READ_BUFFER_OVERFLOW = - 60;
		public const int BEX_MALFORMED_URI = - 61;
		public const int BEX_MSG_FORMAT_UNSUPPORTED = - 62;
		public const int BEX_NO_CONNECTION = - 63;
		public const int BEX_UNSUPPORTED_TRANSPORT = - 64;
		public const int BEX_IO_EXCEPTION = - 90;
		public const int BEX_UNKNOWN_HOST_EXCEPTION = - 100;
		public const int BEX_SOCKET_EXCEPTION = - 102;
		public const int BEX_PORT_IN_USE = - 200;
		public const int BEX_NO_SUCH_PORT = - 203;
		
		/// <summary>
		/// This field is assigned only in constructors, so the code stays fixed for the life of the
		/// exception.
		/// </summary>
		private int m_iErrorCode;
		
		/// <summary> Get an error code associated with this exception.
		/// 
		/// </summary>
		/// <returns> BEX_xxxx error code
		/// </returns>
		public virtual int ErrorCode
		{
			get
			{
				return m_iErrorCode;
			}
			
		}
		
		/// <summary>
		/// getMessage has no case for BEX_ERROR, so the message here comes from the default branch:
		/// "BasicReaderException, error code = -1".
		/// </summary>
		private BasicReaderException():this(getMessage(BEX_ERROR))
		{
		}
		
		private BasicReaderException(System.String detailMessage):base(detailMessage)
		{
			m_iErrorCode = BEX_ERROR;
		}
		
		/// <summary>
		/// The message is looked up from the code. For example, -53 yields "Reader handshake
		/// failed".
		/// </summary>
		internal BasicReaderException(int aErrorCode):base(getMessage(aErrorCode))
		{
			m_iErrorCode = aErrorCode;
		}
		
		/// <summary>
		/// The text and the code are stored independently and never checked against each other. A
		/// code outside the table, such as 0, is accepted as is.
		/// </summary>
		internal BasicReaderException(System.String aMessage, int aErrorCode):base(aMessage)
		{
			
			m_iErrorCode = aErrorCode;
		}
		
		/// <summary> Map an error code to an error message string.
		/// 
		/// </summary>
		/// <param name="aErrorCode">
		/// 
		/// </param>
		protected internal static System.String getMessage(int aErrorCode)
		{
			// Of the declared constants, only BEX_ERROR has no case here. It, and any other value,
			// falls to the default text that embeds the number.
			switch (aErrorCode)
			{
				
				case BEX_ILLEGAL_ARGUMENT_EXCEPTION: 
					return "Argument is invalid";
				
				case BEX_DATA_TOO_LARGE_FOR_BUFFER: 
					return "Data too large for buffer";
				
				case BEX_READER_ALREADY_OPEN: 
					return "A Reader connection is already open";
				
				case BEX_READ_BUFFER_OVERFLOW: 
					return "Read buffer overflow";
				
				case BEX_PORT_IN_USE: 
					return "Serial port already in use";
				
				case BEX_READ_THREAD_TERMINATED: 
					return "Read thread terminated";
				
				case BEX_READ_THREAD_FAILED_STARTUP: 
					return "Read thread failed to start within the expected period.";
				
				case BEX_EVENT_THREAD_FAILED_STARTUP: 
					return "Event thread failed to start within the expected period.";
				
				case BEX_IO_EXCEPTION: 
					return "IO exception";
				
				case BEX_SOCKET_EXCEPTION: 
					return "TCP socket exception";
				
				case BEX_UNKNOWN_HOST_EXCEPTION: 
					return "Unknown host exception";
				
				case BEX_NO_SUCH_PORT: 
					return "No such COM port";
				
				case BEX_TIMEOUT_EXCEPTION: 
					return "Timed out receiving response through transport";
				
				case BEX_DCE_TIMEOUT_EXCEPTION: 
					return "RFID hardware not responding";
				
				case BEX_DCE_BUSY_EXCEPTION: 
					return "Too many pending BRI commands in the reader";
				
				case BEX_EVENT_QUEUE_OVERFLOW: 
					return "Event queue overflow";
				
				case BEX_MALFORMED_URI: 
					return "Malformed URI string";
				
				case BEX_MSG_FORMAT_UNSUPPORTED: 
					return "Unsupported command/response message format";
				
				case BEX_NO_CONNECTION: 
					return "No reader connection";
				
				case BEX_READER_HANDSHAKE_FAILED: 
					return "Reader handshake failed";
				
				case BEX_UNSUPPORTED_TRANSPORT: 
					return "URI specified an unsupported transport type";
				
				case BEX_READER_NOT_CONNECTED: 
					// could not access device = presume offline
					return "The RFID reader is off-line";
				
				default: 
					return "BasicReaderException, error code = " + aErrorCode;
				
			}
		}
	}
}
