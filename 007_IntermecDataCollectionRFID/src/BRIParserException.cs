using System;
namespace Intermec.DataCollection.RFID
{
	/// <summary>
	/// Exception thrown for any parsing error.
	/// </summary>
	public class BRIParserException : System.Exception
	{
		/// <summary>
		/// Error code for PARSING_ERROR.
		/// </summary>
		public const int PARSING_ERROR = 1;
		/// <summary>
		/// Error code for BUFFER_TOO_SMALL.
		/// </summary>
		public const int BUFFER_TOO_SMALL = 2;
		/// <summary>
		/// Error code for BRI_KEYWORD_NOT_ALLOWED.
		/// </summary>
		public const int BRI_KEYWORD_NOT_ALLOWED = 3;
		/// <summary>
		/// Error code for BRI_MISMATCHED_PARENTHESES.
		/// </summary>
		public const int BRI_MISMATCHED_PARENTHESES = 4;
		
		/// <summary>
		/// Error code for COMMAND_ERROR.
		/// </summary>
		public const int COMMAND_ERROR = 20;
		/// <summary>
		/// Error code for OUT_OF_MEMORY_ERROR.
		/// </summary>
		public const int OUT_OF_MEMORY_ERROR = 21;

		/// <summary>
		/// Code values 1-4 mark problems found while parsing; 20 and 21 mark errors the reader
		/// itself reported.
		/// </summary>
		private int m_iErrorCode;

		/// <summary>
		/// Error code associated with this exception.
		/// </summary>
		public virtual int ErrorCode
		{
			get { return this.m_iErrorCode; }
		}
		
		/// <summary>
		/// Constructs a new BRIParserException.
		/// </summary>
		/// <param name="aErrorCode">Error code describing the exceptional condition.</param>
		internal BRIParserException( int aErrorCode )
			: base( GetMessage(aErrorCode) )
		{
			this.m_iErrorCode = aErrorCode;
		}
		
		/// <summary>
		/// Constructs a new BRIParserException.
		/// </summary>
		/// <param name="aMessage">A specific reason why this exception is thrown.</param>
		/// <param name="aErrorCode">Error code describing the exceptional condition.</param>
		internal BRIParserException( string aMessage, int aErrorCode )
			: base( aMessage )
		{
			this.m_iErrorCode = aErrorCode;
		}

		/// <summary>
		/// Converts a specified BRI error code to an English text string
		/// with a brief description of the error condition indicated by the
		/// error code.
		/// </summary>
		/// <param name="aErrorCode">Error code returned in the exception.</param>
		/// <returns>String containing a description of the RFID error condition.</returns>
		protected internal static string GetMessage( int aErrorCode )
		{
			// Codes without a case fall to the default, which puts the numeric code in the text.
			switch ( aErrorCode )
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
				default:
					return "BRIParserException, error code = " + aErrorCode;
			}
		}
	}
}
