/*
 * Defines the exception the reader classes throw, pairing each failure with a negative integer
 * code from the constant table. Callers in the assembly build it from a code alone, in which case
 * getMessage supplies the text, or from their own message plus a code. ErrorCode then reports the
 * stored code. Codes with no text entry fall through to a generic message that embeds the number.
 */
namespace Intermec.DataCollection.RFID
{
    //------------------------------------------------------------------------------
    // Summary:
    //		Top level exception class that both the RFID reader managed classes throw 
    // Remarks:
    //		This class/file is non-ActiveX specific.
    //------------------------------------------------------------------------------
    public class BasicReaderException : System.Exception
    {
        #region Constants
        /// <summary>
        /// Codes are negative and roughly grouped: -1 generic, -10 arguments, -44 to -64
        /// connection, thread and protocol failures, -90 to -102 IO and network, -200 and below
        /// serial ports. The values must stay unique because getMessage switches on them, and two
        /// equal case labels would not compile.
        /// </summary>
        public const int BEX_ERROR = -1;
        public const int BEX_ILLEGAL_ARGUMENT_EXCEPTION = -10;
        public const int BEX_DATA_TOO_LARGE_FOR_BUFFER = -50;
        public const int BEX_READER_ALREADY_OPEN = -51;
        public const int BEX_READ_THREAD_TERMINATED = -52;
        public const int BEX_EVENT_THREAD_FAILED_STARTUP = -44;		// internal
        public const int BEX_READ_THREAD_FAILED_STARTUP = -45;
        public const int BEX_READER_HANDSHAKE_FAILED = -53;
        public const int BEX_TIMEOUT_EXCEPTION = -54;
        public const int BEX_DCE_TIMEOUT_EXCEPTION = -55;
        public const int BEX_DCE_BUSY_EXCEPTION = -56;
        public const int BEX_READER_NOT_CONNECTED = -57;
        public const int BEX_EVENT_QUEUE_OVERFLOW = -59;
        public const int BEX_READ_BUFFER_OVERFLOW = -60;
        public const int BEX_MALFORMED_URI = -61;
        public const int BEX_MSG_FORMAT_UNSUPPORTED = -62;
        public const int BEX_NO_CONNECTION = -63;
        public const int BEX_UNSUPPORTED_TRANSPORT = -64;
        public const int BEX_IO_EXCEPTION = -90;
        public const int BEX_UNKNOWN_HOST_EXCEPTION = -100;
        public const int BEX_SOCKET_EXCEPTION = -102;
        public const int BEX_PORT_IN_USE = -200;
        public const int BEX_NO_SUCH_PORT = -203;
        #endregion
        #region Members
        /// <summary>
        /// Each constructor sets this once and nothing changes it afterwards; the message-only
        /// constructor leaves it at BEX_ERROR.
        /// </summary>
        private int m_iErrorCode;
        #endregion
        #region Properties

        /// <summary>
        /// Returns the code fixed at construction. For example, an exception raised with
        /// BEX_READER_HANDSHAKE_FAILED reports -53 here.
        /// </summary>
        public virtual int ErrorCode
        {
            get
            {
                return m_iErrorCode;
            }

        }
        #endregion
        #region Constructors

        /// <summary>
        /// Private, so code outside the class cannot raise an exception without a code. Its text is
        /// the generic one for -1, because getMessage has no case for BEX_ERROR.
        /// </summary>
        private BasicReaderException()
            : this(getMessage(BEX_ERROR))
        {
        }
        //------------------------------------------------------------------------------
        // Summary:
        //		Class constructor #3. Accepts a message.
        //------------------------------------------------------------------------------
        private BasicReaderException(string detailMessage)
            : base(detailMessage)
        {
            // A bare message names no specific failure, so the code falls back to the generic -1.
            m_iErrorCode = BEX_ERROR;
        }

        //------------------------------------------------------------------------------
        // Summary:
        //		Class constructor #1. Accepts an int error code.
        //------------------------------------------------------------------------------
        internal BasicReaderException(int aErrorCode)
            : base(getMessage(aErrorCode))
        {
            // Message and code cannot disagree because both come from aErrorCode. For example, -62
            // yields "Unsupported command/response message format" with ErrorCode -62.
            m_iErrorCode = aErrorCode;
        }

        //------------------------------------------------------------------------------
        // Summary:
        //		Class constructor #2. Accepts the detail message and error code.
        //------------------------------------------------------------------------------
        internal BasicReaderException(string aMessage, int aErrorCode)
            : base(aMessage)
        {
            // Lets callers attach their own detail text. The code is stored as given and is not
            // checked against the constant table, so any int is accepted.
            m_iErrorCode = aErrorCode;
        }
        #endregion
        #region Class Methods

        //------------------------------------------------------------------------------
        // Summary:
        //		get description/detail string for given error code
        //------------------------------------------------------------------------------
        protected internal static string getMessage(int aErrorCode)
        {
            // Maps each known code to a fixed English description. Every constant except BEX_ERROR
            // has a case here; BEX_ERROR reaches the default.
            switch (aErrorCode)
            {
                case BEX_ILLEGAL_ARGUMENT_EXCEPTION:
                    return "Argument is invalid";

                case BEX_DATA_TOO_LARGE_FOR_BUFFER:
                    return "Data too large for buffer";

                case BEX_READER_ALREADY_OPEN:
                    return "A Reader connection is already open";

                case BEX_READ_THREAD_TERMINATED:
                    return "Read thread terminated";

                case BEX_READ_THREAD_FAILED_STARTUP:
                    return "Read thread failed to start within the expected period.";

                case BEX_EVENT_THREAD_FAILED_STARTUP:
                    return "Event thread failed to start within the expected period.";

                case BEX_READER_HANDSHAKE_FAILED:
                    return "Reader handshake failed";

                case BEX_TIMEOUT_EXCEPTION:
                    return "Timed out receiving response through transport";

                case BEX_DCE_TIMEOUT_EXCEPTION:
                    return "RFID hardware not responding";

                case BEX_DCE_BUSY_EXCEPTION:
                    return "Too many pending BRI commands in the reader";

                case BEX_EVENT_QUEUE_OVERFLOW:
                    return "Event queue overflow";

                case BEX_READ_BUFFER_OVERFLOW:
                    return "Read buffer overflow";

                case BEX_MALFORMED_URI:
                    return "Malformed URI string";

                case BEX_MSG_FORMAT_UNSUPPORTED:
                    return "Unsupported command/response message format";
                case BEX_NO_CONNECTION:
                    return "No reader connection";

                case BEX_UNSUPPORTED_TRANSPORT:
                    return "URI specified an unsupported transport type";
                case BEX_READER_NOT_CONNECTED:
                    return "The RFID reader is off-line";


                case BEX_IO_EXCEPTION:
                    return "IO exception";

                case BEX_UNKNOWN_HOST_EXCEPTION:
                    return "Unknown host exception";

                case BEX_SOCKET_EXCEPTION:
                    return "TCP socket exception";

                case BEX_PORT_IN_USE:
                    return "Serial port already in use";

                case BEX_NO_SUCH_PORT:
                    return "No such COM port";
                default:
                    break;
            }
            // Uncovered codes still produce usable text. For example, getMessage(-1) returns
            // "BasicReaderException, error code = -1" and getMessage(7) ends with "= 7".
            return "BasicReaderException, error code = " + aErrorCode;
        }
        #endregion
    }
}
