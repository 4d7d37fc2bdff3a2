using System;
namespace Intermec.DataCollection.RFID
{
	
	/// <summary>
	/// Keyword byte strings for the BRI protocol, compared against raw reader bytes rather than
	/// strings.
	/// </summary>
	internal class BRIConstants
	{
		//! Nominal Response Buffer size
		internal const int NOMINAL_RESPONSE_BUFFER_SIZE = 1000;
		
		//-------------------------------------------------------------------
		// Constants (package private) 
		//-------------------------------------------------------------------
		
		// BRI command constants
		// IMPORTANT: Keep all non-BRI constants out of this section.
		
		
		//------------------------------------------------
		// BRI Command Response Error Strings
		//------------------------------------------------
		
		//!< BRI command failure response
		public static readonly byte[] BRI_COMMAND_ERROR = SupportClass.ToByteArray("ERR");
		
		//!< BRI Out of Memory response
		public static readonly byte[] BRI_OUT_OF_MEMORY_ERROR = SupportClass.ToByteArray("MERR");
		
		//!< BRI read command failure response 
		public static readonly byte[] BRI_READ_ERROR = SupportClass.ToByteArray("RDERR");
		
		//!< BRI write command failure response  
		public static readonly byte[] BRI_WRITE_ERROR = SupportClass.ToByteArray("WRERR");
		
		//!< BRI privilege error response
		public static readonly byte[] BRI_PRIVILEGE_ERROR = SupportClass.ToByteArray("PRVERR");
		
		//!< BRI invalid checksum error
		public static readonly byte[] BRI_INVALID_CHECKSUM = SupportClass.ToByteArray("CKERR");
		
		//------------------------------------------------
		// BRI Command Response Success Strings
		//------------------------------------------------
		
		//!< BRI command success response
		public static readonly byte[] BRI_COMMAND_SUCCESS = SupportClass.ToByteArray("OK>");
		
		// BRI write command success response
		public static readonly byte[] BRI_WRITE_SUCCESS = SupportClass.ToByteArray("WROK");
		
		// End of message token 
		public static readonly byte[] EOF = SupportClass.ToByteArray("\n");
		/// <summary>
		/// EOF and LINE_FEED hold the same byte; both names are defined.
		/// </summary>
		public static readonly byte[] LINE_FEED = SupportClass.ToByteArray("\n");
		public static readonly byte[] CARRIAGE_RETURN = SupportClass.ToByteArray("\r");
		
		// BRI sync prompt
		public static readonly byte[] PROMPT = SupportClass.ToByteArray("OK>");
		
		//-------------------------------------------------------------------
		// Event message constants
		//-------------------------------------------------------------------
		public static readonly byte[] EVENT_TRIGGER_START = SupportClass.ToByteArray("EVT:T");
		/// <summary>
		/// A prefix match only; it also matches the longer EVT:RADIO keyword.
		/// </summary>
		public static readonly byte[] EVENT_RADIO_START = SupportClass.ToByteArray("EVT:R");
		public static readonly byte[] EVENT_RADIO_MSG_PREFIX = SupportClass.ToByteArray("EVT:RADIO DUTY_CYCLE TIMELEFT ");
		/// <summary>
		/// A second accepted form of the radio message, with TIME in place of TIMELEFT.
		/// </summary>
		public static readonly byte[] EVENT_RADIO_MSG_PREFIX_ALT = SupportClass.ToByteArray("EVT:RADIO DUTY_CYCLE TIME ");
		
		/// <summary>
		/// Both orderings of the CR/LF pair are kept, so an event line ending either way can be
		/// found.
		/// </summary>
		public static readonly byte[] EVENT_END = SupportClass.ToByteArray("\n\r");
		public static readonly byte[] EVENT_END_INVERT = SupportClass.ToByteArray("\r\n");
		/// <summary>
		/// The leading space is part of the marker, so the trigger name ends just before " GPIO".
		/// </summary>
		public static readonly byte[] TRIGGER_NAME_END = SupportClass.ToByteArray(" GPIO");
		public static readonly byte[] EVENT_TAG = SupportClass.ToByteArray("EVT:");
		
		// Command and attribute constants
		
		// Commands
		public static readonly byte[] NEXTTRIGGER_COMMAND = SupportClass.ToByteArray("TRIGGERWAIT");
		public static readonly byte[] READ_COMMAND = SupportClass.ToByteArray("READ");
		public static readonly byte[] WRITE_COMMAND = SupportClass.ToByteArray("WRITE");
		public static readonly byte[] ATTRIB_COMMAND = SupportClass.ToByteArray("ATTRIB");
		
		// Delimiters
		public static readonly byte[] EQUAL_CHAR = SupportClass.ToByteArray("=");
		public static readonly byte[] SPACE_CHAR = SupportClass.ToByteArray(" ");
		public static readonly byte[] DOUBLE_QUOTE_CHAR = SupportClass.ToByteArray("\"");
		
		// Keywords
		public static readonly byte[] EVT_TRIGGER_KEYWORD = SupportClass.ToByteArray("EVT:TRIGGER");
		public static readonly byte[] EVT_RADIO_KEYWORD = SupportClass.ToByteArray("EVT:RADIO");
		public static readonly byte[] EVT_DCE_KEYWORD = SupportClass.ToByteArray("EVT:DCE");
		/// <summary>
		/// The same bytes as EVENT_TAG; this generic prefix matches every event, so more specific
		/// keywords must be tested first.
		/// </summary>
		public static readonly byte[] EVT_UNKNOWN_KEYWORD = SupportClass.ToByteArray("EVT:");
		public static readonly byte[] WHERE_KEYWORD = SupportClass.ToByteArray("WHERE");
		public static readonly byte[] TAGID_KEYWORD = SupportClass.ToByteArray("TAGID");
		public static readonly byte[] GPIO_KEYWORD = SupportClass.ToByteArray("GPIO");
		public static readonly byte[] STRING_KEYWORD = SupportClass.ToByteArray("STRING");
		public static readonly byte[] EVT_TAG_KEYWORD = SupportClass.ToByteArray("EVT:TAG");
		
		// Attributes
		public static readonly byte[] ATTRIBUTE_IDTRIES = SupportClass.ToByteArray("IDTRIES");
		public static readonly byte[] ATTRIBUTE_RDTRIES = SupportClass.ToByteArray("RDTRIES");
		public static readonly byte[] ATTRIBUTE_WRTRIES = SupportClass.ToByteArray("WRTRIES");
		public static readonly byte[] ATTRIBUTE_INITTRIES = SupportClass.ToByteArray("INITTRIES");
		public static readonly byte[] ATTRIBUTE_LOCKTRIES = SupportClass.ToByteArray("LOCKTRIES");
		public static readonly byte[] ATTRIBUTE_ANTS = SupportClass.ToByteArray("ANTS");
		public static readonly byte[] ATTRIBUTE_ANTTRIES = SupportClass.ToByteArray("ANTTRIES");
		public static readonly byte[] ATTRIBUTE_SELTRIES = SupportClass.ToByteArray("SELTRIES");
		public static readonly byte[] ATTRIBUTE_UNSELTRIES = SupportClass.ToByteArray("UNSELTRIES");
		public static readonly byte[] ATTRIBUTE_FIELDSEP = SupportClass.ToByteArray("FIELDSEP");
		public static readonly byte[] ATTRIBUTE_IDREPORT = SupportClass.ToByteArray("IDREPORT");
		public static readonly byte[] ATTRIBUTE_NOTAGRPT = SupportClass.ToByteArray("NOTAGRPT");
		public static readonly byte[] ATTRIBUTE_TAGTYPE = SupportClass.ToByteArray("TAGTYPE");
		public static readonly byte[] ATTRIBUTE_NOTAG = SupportClass.ToByteArray("NOTAG");
		
		// ON or OFF
		public static readonly byte[] VALUE_ON = SupportClass.ToByteArray("ON");
		public static readonly byte[] VALUE_OFF = SupportClass.ToByteArray("OFF");
		
		// DCE Responses
		public static readonly byte[] DCE_TIMEOUT = SupportClass.ToByteArray("TIMEOUT" + '\r' + '\n' + "OK>");
		/// <summary>
		/// The reply includes the CR LF and the trailing OK&gt; prompt, so matching needs the whole
		/// reply, not just the word.
		/// </summary>
		public static readonly byte[] DCE_BUSY = SupportClass.ToByteArray("BUSY" + '\r' + '\n' + "OK>");
		//from Java method waitForEvent() message back when DCE is set to disconnect and RFID module is off-line
		public static readonly byte[] DCE_UNAVAILABLE = SupportClass.ToByteArray("ERR UNAVAILABLE");
		
		// DCE Event messages:
		//There is a CR LF after every message: trim when processing. the "/r/n" is because the processing code is expecting the OK>!
		public static readonly byte[] DCE_EVENT_HEARTBEAT = SupportClass.ToByteArray("HEARTBEAT");
		public static readonly byte[] DCE_EVENT_READERINFO = SupportClass.ToByteArray("READERINFO");
		public static readonly byte[] DCE_EVENT_FIXEDATTRIB = SupportClass.ToByteArray("FIXEDATTRIB");
		public static readonly byte[] DCE_EVENT_DCEVERSION = SupportClass.ToByteArray("DCEVERSION");
		public static readonly byte[] DCE_EVENT_SHUTDOWN = SupportClass.ToByteArray("SHUTDOWN");
		public static readonly byte[] DCE_EVENT_BUTTON = SupportClass.ToByteArray("BUTTON");
		/// <summary>
		/// DeviceStateHelper searches for this word and reads the reader ID from the token after
		/// it.
		/// </summary>
		public static readonly byte[] DCE_EVENT_DEVICE = SupportClass.ToByteArray("DEVICE");
	}
}
