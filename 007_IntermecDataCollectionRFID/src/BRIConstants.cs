/*
 * Holds the ASCII byte sequences of the BRI reader protocol, so that BRIParser can match raw
 * response buffers byte by byte without decoding them to strings. Each word is encoded once, when
 * the class is first used. Every character here is below 128, so each byte equals the sbyte it is
 * compared with in BRIParser.
 */
using System.Text;
namespace Intermec.DataCollection.RFID
{
	internal class BRIConstants
	{
		//BRI messages

		internal static readonly byte[] BRI_COMMAND_ERROR =				Encoding.ASCII.GetBytes("ERR");
		internal static readonly byte[] BRI_OUT_OF_MEMORY_ERROR =		Encoding.ASCII.GetBytes("MERR");
		/// <summary>
		/// These field words, and WROK below, match only when the field's length equals the word's
		/// length. For example, the five-byte field "RDERR" marks a read error, but "RDERRX" stays
		/// a stored value.
		/// </summary>
		internal static readonly byte[] BRI_READ_ERROR =				Encoding.ASCII.GetBytes("RDERR");
		internal static readonly byte[] BRI_WRITE_ERROR =				Encoding.ASCII.GetBytes("WRERR");
		internal static readonly byte[] BRI_PRIVILEGE_ERROR =			Encoding.ASCII.GetBytes("PRVERR");
		internal static readonly byte[] BRI_INVALID_CHECKSUM =			Encoding.ASCII.GetBytes("CKERR");
		/// <summary>
		/// IsOK matches this only as a prefix at offset zero, whatever follows it.
		/// </summary>
		internal static readonly byte[] BRI_COMMAND_SUCCESS =			Encoding.ASCII.GetBytes("OK>");	// 79,75,62
		internal static readonly byte[] BRI_WRITE_SUCCESS =				Encoding.ASCII.GetBytes("WROK");

		internal static readonly byte[] EOF					= Encoding.ASCII.GetBytes("\n");
		internal static readonly byte[] LINE_FEED			= Encoding.ASCII.GetBytes("\n");
		internal static readonly byte[] CARRIAGE_RETURN		= Encoding.ASCII.GetBytes("\r");
		internal static readonly byte[] PROMPT				= Encoding.ASCII.GetBytes("OK>");

		internal static readonly byte[] EVENT_TRIGGER_START	= Encoding.ASCII.GetBytes("EVT:T");
		internal static readonly byte[] EVENT_RADIO_START	= Encoding.ASCII.GetBytes("EVT:R");
		internal static readonly byte[] EVENT_RADIO_MSG_PREFIX	= Encoding.ASCII.GetBytes("EVT:RADIO DUTY_CYCLE TIMELEFT");
		internal static readonly byte[] EVENT_END			= Encoding.ASCII.GetBytes("\n\r");
		internal static readonly byte[] TRIGGER_NAME_END	= Encoding.ASCII.GetBytes(" GPIO");
		internal static readonly byte[] EVENT_TAG			= Encoding.ASCII.GetBytes("EVT:");

		internal static readonly byte[] NEXTTRIGGER_COMMAND =Encoding.ASCII.GetBytes("TRIGGERWAIT");
		internal static readonly byte[] READ_COMMAND		= Encoding.ASCII.GetBytes("READ");
		internal static readonly byte[] WRITE_COMMAND		= Encoding.ASCII.GetBytes("WRITE");
		internal static readonly byte[] ATTRIB_COMMAND		= Encoding.ASCII.GetBytes("ATTRIB");

		/// <summary>
		/// GetAttributeValue takes the value from just past the first '=' up to the next CR or LF,
		/// so "IDTRIES=3\r\n" yields "3".
		/// </summary>
		internal static readonly byte[] EQUAL_CHAR			= Encoding.ASCII.GetBytes("=");
		/// <summary>
		/// parseFieldSchema uses this to skip the spaces in front of each schema field.
		/// </summary>
		internal static readonly byte[] SPACE_CHAR			= Encoding.ASCII.GetBytes(" ");
		/// <summary>
		/// getTagFields drops a leading quote and ends the value at the next quote. With no closing
		/// quote, it keeps the rest of the field less one byte.
		/// </summary>
		internal static readonly byte[] DOUBLE_QUOTE_CHAR	= Encoding.ASCII.GetBytes("\"");

		internal static readonly byte[] EVT_TRIGGER_KEYWORD		= Encoding.ASCII.GetBytes("EVT:TRIGGER");
		internal static readonly byte[] EVT_RADIO_KEYWORD		= Encoding.ASCII.GetBytes("EVT:RADIO");
		internal static readonly byte[] EVT_DCE_KEYWORD			= Encoding.ASCII.GetBytes("EVT:DCE");
		internal static readonly byte[] WHERE_KEYWORD			= Encoding.ASCII.GetBytes("WHERE");
		/// <summary>
		/// validateFieldSchema throws BRI_KEYWORD_NOT_ALLOWED for any schema field starting with
		/// TAGID.
		/// </summary>
		internal static readonly byte[] TAGID_KEYWORD			= Encoding.ASCII.GetBytes("TAGID");
		internal static readonly byte[] GPIO_KEYWORD			= Encoding.ASCII.GetBytes("GPIO");
		internal static readonly byte[] STRING_KEYWORD			= Encoding.ASCII.GetBytes("STRING");

		internal static readonly byte[] ATTRIBUTE_IDTRIES				= Encoding.ASCII.GetBytes("IDTRIES");
		internal static readonly byte[] ATTRIBUTE_RDTRIES				= Encoding.ASCII.GetBytes("RDTRIES");
		internal static readonly byte[] ATTRIBUTE_WRTRIES				= Encoding.ASCII.GetBytes("WRTRIES");
		internal static readonly byte[] ATTRIBUTE_INITTRIES				= Encoding.ASCII.GetBytes("INITTRIES");
		internal static readonly byte[] ATTRIBUTE_LOCKTRIES				= Encoding.ASCII.GetBytes("LOCKTRIES");
		internal static readonly byte[] ATTRIBUTE_ANTS					= Encoding.ASCII.GetBytes("ANTS");
		internal static readonly byte[] ATTRIBUTE_ANTTRIES				= Encoding.ASCII.GetBytes("ANTTRIES");
		internal static readonly byte[] ATTRIBUTE_SELTRIES				= Encoding.ASCII.GetBytes("SELTRIES");
		internal static readonly byte[] ATTRIBUTE_UNSELTRIES			= Encoding.ASCII.GetBytes("UNSELTRIES");
		internal static readonly byte[] ATTRIBUTE_FIELDSEP				= Encoding.ASCII.GetBytes("FIELDSEP");
		internal static readonly byte[] ATTRIBUTE_IDREPORT				= Encoding.ASCII.GetBytes("IDREPORT");
		internal static readonly byte[] ATTRIBUTE_NOTAGRPT				= Encoding.ASCII.GetBytes("NOTAGRPT");
		internal static readonly byte[] ATTRIBUTE_TAGTYPE				= Encoding.ASCII.GetBytes("TAGTYPE");
		/// <summary>
		/// HasTags treats a response beginning with NOTAG as holding no tags, so GetTags then
		/// returns null.
		/// </summary>
		internal static readonly byte[] ATTRIBUTE_NOTAG					= Encoding.ASCII.GetBytes("NOTAG");

		internal static readonly byte[] VALUE_ON = Encoding.ASCII.GetBytes("ON");
		internal static readonly byte[] VALUE_OFF = Encoding.ASCII.GetBytes("OFF");

		internal static readonly byte[] DCE_TIMEOUT = Encoding.ASCII.GetBytes("TIMEOUT\r\nOK>");
		internal static readonly byte[] DCE_BUSY = Encoding.ASCII.GetBytes("BUSY\r\nOK>");

		internal const int NOMINAL_RESPONSE_BUFFER_SIZE = 1000;
	}
}
