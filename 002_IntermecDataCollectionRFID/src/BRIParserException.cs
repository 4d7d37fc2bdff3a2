/*
 * Reports failures from parsing reader responses as an exception carrying an integer error code.
 * Each constructor stores its code, and the single-argument one builds its message from that code
 * through GetMessage.
 */
using System;

namespace Intermec.DataCollection.RFID
{
	/// <summary>Exception class for Intermec.DataCollection.RFID.BRIParser class</summary>
	public class BRIParserException : System.Exception
	{
        public const int PARSING_ERROR = 1;
		public const int BUFFER_TOO_SMALL = 2;
		public const int BRI_KEYWORD_NOT_ALLOWED = 3;
		public const int BRI_MISMATCHED_PARENTHESES = 4;
		
		public const int COMMAND_ERROR = 20;
		public const int OUT_OF_MEMORY_ERROR = 21;
		
		public const int MEMORY_OVERRUN_ERROR = 22;
		public const int POWER_ERROR = 23;
		public const int CHECKSUM_ERROR = 24;
		public const int DISPLAY_ERROR = 25;

		private int m_iErrorCode;
		
		/// <summary>
		/// Read-only after construction, because only the constructors assign the backing field.
		/// </summary>
		public virtual int ErrorCode
		{
			get
			{
				return m_iErrorCode;
			}
		}
		
		internal BRIParserException(int aErrorCode):base(GetMessage(aErrorCode))
		{
			m_iErrorCode = aErrorCode;
		}
		
		/// <summary>
		/// Uses the caller's message as given. The code is stored without being checked against the
		/// constants above.
		/// </summary>
		internal BRIParserException(System.String aMessage, int aErrorCode):base(aMessage)
		{
			m_iErrorCode = aErrorCode;
		}
		
		protected internal static System.String GetMessage(int aErrorCode)
		{
            switch (aErrorCode)
            {
                case PARSING_ERROR:
                    return "Parsing error";
                case BUFFER_TOO_SMALL:
                    return "Buffer is too small for the data";
                case COMMAND_ERROR: 
                    return "Reader response indicates command error";
                case OUT_OF_MEMORY_ERROR:
                    return "Reader response indicates out of memory error";
                case BRI_KEYWORD_NOT_ALLOWED:
                    return "A conflicting BRI keyword is used";
                case BRI_MISMATCHED_PARENTHESES:
                    return "Mismatched parentheses";
                // Codes without a case of their own fall through to here, including 22 to 25. For
                // example, 24 gives "BRIParserException, error code = 24".
                default:
                    return "BRIParserException, error code = " + aErrorCode;

            }
		}
	}
}
