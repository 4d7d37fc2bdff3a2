/*
 * Holds the fixed tokens used to talk to a BRI reader. Byte arrays hold text that is matched in,
 * or written to, the raw stream. Strings hold command words, attribute names and values. Each byte
 * array is built once, when the type is initialized, from its text through
 * SupportClass.ToByteArray. The event argument classes read some of these: EVT_GPIO_EventArgs
 * splits its text on TRIGGER_NAME_END, and EVT_DCE_EventArgs compares the first space-separated
 * field with the DCE event keywords.
 */
namespace Intermec.DataCollection.RFID
{
	/// <summary> The class of constants used in the BasicReader interface.</summary>
	public class BRIConstants
	{
		/// <summary>Returned from doCommand, contains the nominal (expected/unexceptional)
		/// size of a response from the BRI device.  Because the responses vary
		/// widely based on the actual data transferred (of the command stream)
		/// and the response string according to the command executed.
		/// 
		/// This value will be exceeded by some commands - and that's okay.</summary>
		internal const int NOMINAL_RESPONSE_BUFFER_SIZE = 1000;


        /// <summary>
        /// Error keywords in byte form. Several share letters, such as ERR inside MERR and RDERR,
        /// so a test that only checks whether a reply contains a token can match more than one of
        /// them.
        /// </summary>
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
        /// Holds the same text as PROMPT, but as a separate array.
        /// </summary>
        public static readonly byte[] BRI_COMMAND_SUCCESS = SupportClass.ToByteArray("OK>");
        public static readonly byte[] BRI_WRITE_SUCCESS = SupportClass.ToByteArray("WROK");
        /// <summary>
        /// EOF and LINE_FEED both hold a single line feed byte, 0x0A.
        /// </summary>
        public static readonly byte[] EOF = SupportClass.ToByteArray("\n");
        public static readonly byte[] LINE_FEED = SupportClass.ToByteArray("\n");
        public static readonly byte[] CARRIAGE_RETURN = SupportClass.ToByteArray("\r");
        public static readonly byte[] PROMPT = SupportClass.ToByteArray("OK>");
        public static readonly byte[] EVENT_TRIGGER_START = SupportClass.ToByteArray("EVT:T");
        public static readonly byte[] EVENT_RADIO_START = SupportClass.ToByteArray("EVT:R");
        /// <summary>
        /// The two radio prefixes differ only in the word before the trailing space, TIMELEFT
        /// versus TIME. Each ends with a space, so whatever follows the prefix starts right after
        /// it.
        /// </summary>
        public static readonly byte[] EVENT_RADIO_MSG_PREFIX = SupportClass.ToByteArray("EVT:RADIO DUTY_CYCLE TIMELEFT ");
        public static readonly byte[] EVENT_RADIO_MSG_PREFIX_ALT = SupportClass.ToByteArray("EVT:RADIO DUTY_CYCLE TIME ");
        /// <summary>
        /// EVENT_END is LF then CR, and EVENT_END_INVERT is CR then LF, so both orders of line
        /// ending have a token.
        /// </summary>
        public static readonly byte[] EVENT_END = SupportClass.ToByteArray("\n\r");
        public static readonly byte[] EVENT_END_INVERT = SupportClass.ToByteArray("\r\n");
        /// <summary>
        /// EVT_GPIO_EventArgs turns this back into a string, searches for it, and takes everything
        /// before it as the trigger name. Because the token starts with a space, in "T1 GPIO 5" the
        /// match is at index 2 and the name is "T1".
        /// </summary>
        public static readonly byte[] TRIGGER_NAME_END = SupportClass.ToByteArray(" GPIO");
        /// <summary>
        /// EVENT_TAG and EVT_UNKNOWN_KEYWORD hold the same four bytes.
        /// </summary>
        public static readonly byte[] EVENT_TAG = SupportClass.ToByteArray("EVT:");
        public static readonly byte[] NEXTTRIGGER_COMMAND = SupportClass.ToByteArray("TRIGGERWAIT");
        /// <summary>
        /// Command words and report options are kept as strings rather than bytes.
        /// </summary>
        public static readonly string READ_COMMAND = "READ";
        public static readonly string WRITE_COMMAND = "WRITE";
        public static readonly string ATTRIB_COMMAND = "ATTRIB";
        public static readonly string BRI_TAG_REPORT_NO = "REPORT=NO";
        public static readonly string BRI_READ_POLL_STR = "READ POLL";
		public static readonly string BRI_READ_STOP_STR = "READ STOP";
		public static readonly string BRI_TAG_REPORT_EVENT = "REPORT=EVENT";
		public static readonly string BRI_TAG_REPORT_EVENTALL = "REPORT=EVENTALL";
		public static readonly string s_EQUAL_CHAR = "=";
		/// <summary>
		/// Static readonly fields are initialized in declaration order, so s_EQUAL_CHAR must stay
		/// above this line. If it were moved below, it would still be null when converted here.
		/// </summary>
		public static readonly byte[] EQUAL_CHAR = SupportClass.ToByteArray(s_EQUAL_CHAR);
		public static readonly string s_SPACE_CHAR = " ";
		public static readonly byte[] SPACE_CHAR = SupportClass.ToByteArray(s_SPACE_CHAR);
        /// <summary>
        /// Refers to the same array object as SPACE_CHAR rather than to a copy. It depends on
        /// SPACE_CHAR being declared above it, for the same ordering reason as EQUAL_CHAR.
        /// </summary>
        public static readonly byte[] FIELD_SEPARATOR = SPACE_CHAR;
        public static readonly string s_FIELD_SEPARATOR = s_SPACE_CHAR;
        public static readonly byte[] DOUBLE_QUOTE_CHAR = SupportClass.ToByteArray("\"");
        public static readonly string s_COMMA_CHAR = ",";
		public static readonly string WHERE_KEYWORD = "WHERE";
		public static readonly string s_TAGID_KEYWORD = "TAGID";
		/// <summary>
		/// The same ordering rule applies here: s_TAGID_KEYWORD is declared just above.
		/// </summary>
		public static readonly byte[] TAGID_KEYWORD = SupportClass.ToByteArray(s_TAGID_KEYWORD);
		public static readonly string s_EPCID_KEYWORD = "EPCID";
		public static readonly string STRING_KEYWORD = "STRING";
		public static readonly byte[] EVT_UNKNOWN_KEYWORD = SupportClass.ToByteArray("EVT:");
		/// <summary>
		/// Event keywords without the EVT: prefix. Qualifier words such as LOW, NORMAL and OVERTEMP
		/// are kept as separate tokens from BATTERY and THERMAL.
		/// </summary>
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
		public static readonly byte[] EVT_TRIGGERACTION_KEYWORD = SupportClass.ToByteArray("TRIGGERACTION");
        public static readonly byte[] EVT_ANTFAULT_KEYWORD = SupportClass.ToByteArray("ANTFAULT");
        /// <summary>
        /// This keyword contains a space, so splitting on spaces breaks it into two fields.
        /// </summary>
        public static readonly byte[] EVT_NXPALARM_KEYWORD = SupportClass.ToByteArray("NXP ALARM");
		//BRI reader attributes and values
		public static readonly string BRI_VERSION = "BRIVER";
		public static readonly string MODULE_FIRMWARE_VER = "SWVER";
		public static readonly string MODULE_HWPROD = "HWPROD";
		public static readonly string MODULE_HWVER = "HWVER";
		public static readonly string MODULE_HWREGION = "HWREGION";
		public static readonly string MODULE_ID = "HWID";
		public static readonly string ATTRIBUTE_IDTRIES = "IDTRIES";
		public static readonly string ATTRIBUTE_RDTRIES = "RDTRIES";
		public static readonly string ATTRIBUTE_WRTRIES = "WRTRIES";
		public static readonly string ATTRIBUTE_INITTRIES = "INITTRIES";
		public static readonly string ATTRIBUTE_LOCKTRIES = "LOCKTRIES";
		public static readonly string ATTRIBUTE_ANTS = "ANTS";
		public static readonly string ATTRIBUTE_FIELDSTRENGTH = "FIELDSTRENGTH";
		public static readonly string ATTRIBUTE_ANTTRIES = "ANTTRIES";
		public static readonly string ATTRIBUTE_SELTRIES = "SELTRIES";
		public static readonly string ATTRIBUTE_UNSELTRIES = "UNSELTRIES";
		public static readonly string ATTRIBUTE_FIELDSEP = "FIELDSEP";
		public static readonly string ATTRIBUTE_IDREPORT = "IDREPORT";
		public static readonly string ATTRIBUTE_NOTAGRPT = "NOTAGRPT";
		public static readonly string ATTRIBUTE_DENSEREADERMODE = "DENSEREADERMODE";
		public static readonly byte[] ATTRIBUTE_NOTAG = SupportClass.ToByteArray("NOTAG");
		public static readonly string ATTRIBUTE_TAGTYPE = "TAGTYPE";
		public static readonly string VALUE_ON = "ON";
		public static readonly string VALUE_OFF = "OFF";
		//DCE responses
		public static readonly byte[] DCE_TIMEOUT = SupportClass.ToByteArray("TIMEOUT\r\nOK>");
		public static readonly byte[] DCE_BUSY = SupportClass.ToByteArray("BUSY\r\nOK>");
		public static readonly byte[] DCE_UNAVAILABLE = SupportClass.ToByteArray("ERR UNAVAILABLE");
		public static readonly byte[] DCE_EVENT_HEARTBEAT = SupportClass.ToByteArray("HEARTBEAT");
		public static readonly byte[] DCE_EVENT_READERINFO = SupportClass.ToByteArray("READERINFO");
		public static readonly byte[] DCE_EVENT_FIXEDATTRIB = SupportClass.ToByteArray("FIXEDATTRIB");
		public static readonly byte[] DCE_EVENT_DCEVERSION = SupportClass.ToByteArray("DCEVERSION");
		/// <summary>
		/// EVT_DCE_EventArgs compares the first space-separated field of an event with SHUTDOWN,
		/// BUTTON and DEVICE. Any other first field leaves the type as UNKNOWN.
		/// </summary>
		public static readonly string DCE_EVENT_SHUTDOWN = "SHUTDOWN";
		public static readonly string DCE_EVENT_BUTTON = "BUTTON";
		/// <summary>
		/// The button names and device states below are values that follow the first field.
		/// EVT_DCE_EventArgs passes them on unparsed in DataString.
		/// </summary>
		public static readonly string DCE_EVENT_BUTTON_CENTER = "CENTER";
		public static readonly string DCE_EVENT_BUTTON_LEFT = "LEFT";
		public static readonly string DCE_EVENT_BUTTON_RIGHT = "RIGHT";
        public static readonly string DCE_EVENT_BUTTON_MIDDLE = "MIDDLE";
		public static readonly string DCE_EVENT_DEVICE = "DEVICE";
		public static readonly string DCE_EVENT_DEVICE_CONNECTED = "CONNECTED";
		public static readonly string DCE_EVENT_DEVICE_DISCONNECTED = "DISCONNECTED";
		public static readonly string DCE_EVENT_DEVICE_RECONNECTING = "CONNECTING";
	}
}
