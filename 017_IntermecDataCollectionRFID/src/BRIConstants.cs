/*
 * Collects the fixed strings of the BRI text protocol that the reader code sends and matches:
 * response and error tokens, line endings and the prompt, event prefixes and keywords, command and
 * attribute names, and dialog (DCE) replies and event words. Tokens that are compared against raw
 * reader bytes are kept as byte arrays built with SupportClass.ToByteArray. Pieces used to build
 * command text stay strings. Every member is static and is initialized in declaration order, so a
 * field built from another field must be declared after it.
 */
using System;

namespace Intermec.DataCollection.RFID
{
	/// <summary>
	/// Summary description for BRIConstants.
	/// </summary>
	public class BRIConstants
	{
		/// <summary>
		/// No instance state exists; every member is static and is reached through the class name.
		/// </summary>
		public BRIConstants()
		{
		}


		// Response constants
		public static readonly byte[] BRI_COMMAND_ERROR = SupportClass.ToByteArray("ERR");
		public static readonly byte[] BRI_OUT_OF_MEMORY_ERROR = SupportClass.ToByteArray("MERR");
		public static readonly byte[] BRI_READ_ERROR = SupportClass.ToByteArray("RDERR");
		public static readonly byte[] BRI_WRITE_ERROR = SupportClass.ToByteArray("WRERR");
		public static readonly byte[] BRI_PRIVILEGE_ERROR = SupportClass.ToByteArray("PRVERR");
		public static readonly byte[] BRI_INVALID_CHECKSUM = SupportClass.ToByteArray("CKERR");
		public static readonly byte[] BRI_MEMORY_OVERRUN = SupportClass.ToByteArray("MEMOVRN");
		public static readonly byte[] BRI_PRIVILEGE1_ERROR = SupportClass.ToByteArray("PVERR");
		public static readonly byte[] BRI_POWER_ERROR = SupportClass.ToByteArray("PWERR");
		public static readonly byte[] BRI_DISPLAY_ERROR = SupportClass.ToByteArray("DISPLAYERR");
		/// <summary>
		/// Holds the same characters as PROMPT below, but it is a separate array, so a change to
		/// the contents of one does not alter the other.
		/// </summary>
		public static readonly byte[] BRI_COMMAND_SUCCESS = SupportClass.ToByteArray("OK>");
		public static readonly byte[] BRI_WRITE_SUCCESS = SupportClass.ToByteArray("WROK");

		// Predefined control characters 
		public static readonly byte[] EOF = SupportClass.ToByteArray("\n");
		/// <summary>
		/// EOF above and LINE_FEED hold the same single newline byte in two separate arrays.
		/// </summary>
		public static readonly byte[] LINE_FEED = SupportClass.ToByteArray("\n");
		public static readonly byte[] CARRIAGE_RETURN = SupportClass.ToByteArray("\r");
		public static readonly byte[] PROMPT = SupportClass.ToByteArray("OK>");

		// Predefined events
		public static readonly byte[] EVENT_TRIGGER_START = SupportClass.ToByteArray("EVT:T");
		/// <summary>
		/// These short prefixes end one character into the event keyword. For example, "EVT:R"
		/// matches both "EVT:RADIO ..." and "EVT:RESET", and "EVT:T" matches "EVT:TRIGGER",
		/// "EVT:TAG" and "EVT:TRIGGERACTION".
		/// </summary>
		public static readonly byte[] EVENT_RADIO_START = SupportClass.ToByteArray("EVT:R");
		/// <summary>
		/// Both forms of the duty-cycle prefix include their trailing space, so the text after a
		/// match starts directly with the value.
		/// </summary>
		public static readonly byte[] EVENT_RADIO_MSG_PREFIX = SupportClass.ToByteArray("EVT:RADIO DUTY_CYCLE TIMELEFT ");
		public static readonly byte[] EVENT_RADIO_MSG_PREFIX_ALT = SupportClass.ToByteArray("EVT:RADIO DUTY_CYCLE TIME ");
		/// <summary>
		/// The two end-of-event sequences hold carriage return and line feed in opposite orders.
		/// </summary>
		public static readonly byte[] EVENT_END = SupportClass.ToByteArray("\n\r");
		public static readonly byte[] EVENT_END_INVERT = SupportClass.ToByteArray("\r\n");
		/// <summary>
		/// The leading space is part of the token. EVT_GPIO_EventArgs searches for it to split text
		/// such as "IN1 GPIO 0" into the name "IN1" and the state after it.
		/// </summary>
		public static readonly byte[] TRIGGER_NAME_END = SupportClass.ToByteArray(" GPIO");
		/// <summary>
		/// Has the same characters as EVT_UNKNOWN_KEYWORD below, but is kept as a separate array.
		/// </summary>
		public static readonly byte[] EVENT_TAG = SupportClass.ToByteArray("EVT:"); // Tag events

		// Triggerwait command
		public static readonly byte[] NEXTTRIGGER_COMMAND = SupportClass.ToByteArray("TRIGGERWAIT");

		// Basic commands
		public static readonly String READ_COMMAND = "READ";
		public static readonly String WRITE_COMMAND = "WRITE";
		public static readonly String ATTRIB_COMMAND = "ATTRIB";
		public static readonly String BRI_TAG_REPORT_NO = "REPORT=NO";
		/// <summary>
		/// These are complete two-word command strings, with the separating space already between
		/// the words.
		/// </summary>
		public static readonly String BRI_READ_POLL_STR = "READ POLL";
		public static readonly String BRI_READ_STOP_STR = "READ STOP";
		public static readonly String BRI_TAG_REPORT_EVENT = "REPORT=EVENT";
		public static readonly String BRI_TAG_REPORT_EVENTALL = "REPORT=EVENTALL";


		// BRI Misc. definitions
		internal const int NOMINAL_RESPONSE_BUFFER_SIZE = 1000;  // Initial buffer size for most commands
		/// <summary>
		/// The string forms come first because static initializers run in textual order. EQUAL_CHAR
		/// and SPACE_CHAR below would otherwise read these fields before they are assigned.
		/// </summary>
		public static readonly String s_EQUAL_CHAR = "=";
		public static readonly byte[] EQUAL_CHAR = SupportClass.ToByteArray(s_EQUAL_CHAR);
		public static readonly String s_SPACE_CHAR = " ";
		public static readonly byte[] SPACE_CHAR = SupportClass.ToByteArray(s_SPACE_CHAR);
		/// <summary>
		/// FIELD_SEPARATOR is the same array instance as SPACE_CHAR, not a copy. It must stay after
		/// SPACE_CHAR for the same ordering reason, and its string twin is likewise the same string
		/// object.
		/// </summary>
		public static readonly byte[] FIELD_SEPARATOR = SPACE_CHAR;
		public static readonly String s_FIELD_SEPARATOR = s_SPACE_CHAR;
		public static readonly byte[] DOUBLE_QUOTE_CHAR = SupportClass.ToByteArray("\"");
		public static readonly String s_COMMA_CHAR = ",";
		
		// FILTER values
		public static readonly String WHERE_KEYWORD = "WHERE";
		public static readonly String s_TAGID_KEYWORD = "TAGID";
		public static readonly byte[] TAGID_KEYWORD = SupportClass.ToByteArray(s_TAGID_KEYWORD);
		public static readonly String s_EPCID_KEYWORD = "EPCID";
		public static readonly String STRING_KEYWORD = "STRING";

		// Event strings
		public static readonly byte[] EVT_UNKNOWN_KEYWORD = SupportClass.ToByteArray("EVT:");
		public static readonly byte[] EVT_TRIGGER_KEYWORD = SupportClass.ToByteArray("TRIGGER");
		public static readonly byte[] EVT_RADIO_KEYWORD = SupportClass.ToByteArray("RADIO");
		public static readonly byte[] EVT_DCE_KEYWORD = SupportClass.ToByteArray("DCE");
		public static readonly byte[] EVT_TAG_KEYWORD = SupportClass.ToByteArray("TAG");
		public static readonly byte[] EVT_BATTERY_KEYWORD = SupportClass.ToByteArray("BATTERY");
		public static readonly byte[] EVT_BATTERY_KEYWORD_LOW = SupportClass.ToByteArray("LOW");

		public static readonly byte[] EVT_THERMAL_KEYWORD = SupportClass.ToByteArray("THERMAL");
		public static readonly byte[] EVT_THERMAL_KEYWORD_NORMAL = SupportClass.ToByteArray("NORMAL");
		public static readonly byte[] EVT_THERMAL_KEYWORD_OVERTEMP = SupportClass.ToByteArray("OVERTEMP");

		public static readonly byte[] EVT_RESET_KEYWORD = SupportClass.ToByteArray("RESET");
		
		/// <summary>
		/// TRIGGERACTION begins with TRIGGER, so a plain prefix comparison against
		/// EVT_TRIGGER_KEYWORD also matches it.
		/// </summary>
		public static readonly byte[] EVT_TRIGGERACTION_KEYWORD = SupportClass.ToByteArray("TRIGGERACTION");	
		public static readonly byte[] EVT_ANTFAULT_KEYWORD = SupportClass.ToByteArray("ANTFAULT");
		/// <summary>
		/// These two keywords contain a space, so they cannot be found by splitting an event line
		/// on spaces and comparing single words.
		/// </summary>
		public static readonly byte[] EVT_NXPALARM_KEYWORD = SupportClass.ToByteArray("NXP ALARM");
		public static readonly byte[] EVT_ANTENNAFAULT_KEYWORD = SupportClass.ToByteArray("ANTENNA FAULT");
		
		// Attribute strings
		public static readonly String BRI_VERSION = "BRIVER";
		public static readonly String MODULE_FIRMWARE_VER = "SWVER";
		public static readonly String MODULE_HWPROD = "HWPROD";
		public static readonly String MODULE_HWVER = "HWVER";
        public static readonly String MODULE_HWREGION = "HWREGION";
		public static readonly String MODULE_ID = "HWID";
		public static readonly String ATTRIBUTE_IDTRIES = "IDTRIES";
		public static readonly String ATTRIBUTE_RDTRIES = "RDTRIES";
		public static readonly String ATTRIBUTE_WRTRIES = "WRTRIES";
		public static readonly String ATTRIBUTE_INITTRIES = "INITTRIES";
		public static readonly String ATTRIBUTE_LOCKTRIES = "LOCKTRIES";
		public static readonly String ATTRIBUTE_ANTS = "ANTS";
		public static readonly String ATTRIBUTE_FIELDSTRENGTH = "FIELDSTRENGTH";
		public static readonly String ATTRIBUTE_ANTTRIES = "ANTTRIES";
		public static readonly String ATTRIBUTE_SELTRIES = "SELTRIES";
		public static readonly String ATTRIBUTE_UNSELTRIES = "UNSELTRIES";
		public static readonly String ATTRIBUTE_FIELDSEP = "FIELDSEP";
		public static readonly String ATTRIBUTE_IDREPORT = "IDREPORT";
		public static readonly String ATTRIBUTE_NOTAGRPT = "NOTAGRPT";
		public static readonly String ATTRIBUTE_DENSEREADERMODE = "DENSEREADERMODE";
		public static readonly String ATTRIBUTE_TAGTYPE = "TAGTYPE";
		/// <summary>
		/// This is the only byte-array entry among the attribute names; the others are strings.
		/// </summary>
		public static readonly byte[] ATTRIBUTE_NOTAG = SupportClass.ToByteArray("NOTAG");
	
		// Options
		public static readonly String VALUE_ON  = "ON";
		public static readonly String VALUE_OFF = "OFF";
	
		// DialogCommand strings
		public static readonly byte[] DCE_TIMEOUT = SupportClass.ToByteArray("TIMEOUT\r\nOK>");
		/// <summary>
		/// DCE_TIMEOUT and DCE_BUSY include the CR LF and the OK&gt; prompt after the word. A match
		/// therefore needs the whole reply, not the word alone.
		/// </summary>
		public static readonly byte[] DCE_BUSY = SupportClass.ToByteArray("BUSY\r\nOK>");  // arrives as "BUSY\r\nOK>"
		/// <summary>
		/// This reply is two words separated by one space, unlike the single-word replies around
		/// it.
		/// </summary>
		public static readonly byte[] DCE_UNAVAILABLE = SupportClass.ToByteArray("ERR UNAVAILABLE");
		public static readonly byte[] DCE_EVENT_HEARTBEAT = SupportClass.ToByteArray("HEARTBEAT");
		public static readonly byte[] DCE_EVENT_READERINFO = SupportClass.ToByteArray("READERINFO");
		public static readonly byte[] DCE_EVENT_FIXEDATTRIB = SupportClass.ToByteArray("FIXEDATTRIB");
		public static readonly byte[] DCE_EVENT_DCEVERSION = SupportClass.ToByteArray("DCEVERSION");
		/// <summary>
		/// From here on the DCE event words are strings. BasicReaderEventArgs and EVT_DCE_EventArgs
		/// compare the first space-separated word of the event data against BUTTON, DEVICE and
		/// SHUTDOWN using string equality.
		/// </summary>
		public static readonly String DCE_EVENT_SHUTDOWN = "SHUTDOWN";
		public static readonly String DCE_EVENT_BUTTON = "BUTTON";
		public static readonly String DCE_EVENT_BUTTON_CENTER = "CENTER";
		public static readonly String DCE_EVENT_BUTTON_LEFT = "LEFT";
		public static readonly String DCE_EVENT_BUTTON_RIGHT = "RIGHT";
		public static readonly String DCE_EVENT_BUTTON_MIDDLE = "MIDDLE";
		public static readonly String DCE_EVENT_DEVICE = "DEVICE";
		/// <summary>
		/// "DISCONNECTED" ends with "CONNECTED", so a substring search for CONNECTED also finds
		/// DISCONNECTED. Note that the reconnecting value is the text "CONNECTING".
		/// </summary>
		public static readonly String DCE_EVENT_DEVICE_CONNECTED = "CONNECTED";
		public static readonly String DCE_EVENT_DEVICE_DISCONNECTED = "DISCONNECTED";
        public static readonly String DCE_EVENT_DEVICE_RECONNECTING = "CONNECTING";
	}
}
