using System;

namespace Intermec.DataCollection.RFID
{
	/// <summary>Used to parse BRI messages. BRIParser.cs calls this class to parse BRI responses into smaller Tag and Tagfield objects. BRIParser.cs uses the following syntax: BRIParser.method_name(parameters)</summary>
	public class BRIParser
	{
		/// <summary>
		/// Configured (STARTED) or not (STOPPED) inventory
		/// </summary>
		internal static readonly byte[] BRI_POLL_KEYWORD = SupportClassAdv.ToByteArray(new char[]{'P', 'O', 'L', 'L'});
		internal static readonly byte[] BRI_EPCID_KEYWORD = SupportClassAdv.ToByteArray(new char[]{'E', 'P', 'C', 'I', 'D'});
		
		internal static readonly byte[] BEGIN_PARENTHESIS = SupportClassAdv.ToByteArray(new char[]{'('});
		internal static readonly byte[] END_PARENTHESIS = SupportClassAdv.ToByteArray(new char[]{')'});
		
		/// <summary> Pattern of 'WHERE ', used as a tag filter criteria which is normally 
		/// applied on tag udserdata. If present in read response, we would 
		/// like to exclude the tag filter criteria. This pattern is used
		/// to determine if the pattern exists in the BRI Read response.
		/// This is used to valid the BRI read response that coontains 
		/// only the tagdata, EPC and userdata without the tag filter criteria.
		/// </summary>
		internal static readonly byte[] BRI_WHERE_PATTERN = SupportClassAdv.ToByteArray(new char[]{'W', 'H', 'E', 'R', 'E', ' '});
		
		/// <summary> Pattern of 'TAGTYPE', keyword used to define tag type. If present in read response coutaining
		/// only the tagdata, EPC and userdata, we would like to exclude the tag filter 
		/// criteria. This pattern is used to determine if the pattern exists in 
		/// the BRI Read response. This is used to valid the BRI read response 
		/// that coontains only the tagdata, EPC and userdata without the tag filter criteria.
		/// </summary>
		internal static readonly byte[] BRI_TAGTYPE_PATTERN = SupportClassAdv.ToByteArray(new char[]{'T', 'A', 'G', 'T', 'Y', 'P', 'E'});
		
		private static readonly byte[] LINE_DELIMITERS = new byte[]{13, 10};
		
		private static readonly byte[] BRI_PCERR = SupportClassAdv.ToByteArray(new char[]{'P', 'C', 'E', 'R', 'R'});
		
		private static readonly byte[] BRI_ADERR = SupportClassAdv.ToByteArray(new char[]{'A', 'D', 'E', 'R', 'R'});
		
		internal static readonly byte[] BRI_STOP_KEYWORD = SupportClassAdv.ToByteArray(new char[]{'S', 'T', 'O', 'P'});



		/// <summary>Parses the given response buffer to seach for the second equals '=' sign 
		/// to retrieve attribute value from the response buffer</summary>
		/// <param name="aRespBuf">BRI response containing attribute value</param>
		/// <returns>attribute value from BRI response</returns>
		/// <exception cref="BRIParserException">
		/// <ul>
		/// <li>Error Code 1: Unable to parse the response</li>
		/// <li>Error Code 2: Buffer to be copied contains more data than space available in buffer</li>
		/// <li>Error Code 20: Reader response indicates command error</li>
		/// <li>Error Code 21: Reader response indicates out of memory error</li>
		/// </ul>
		/// </exception>
		public static byte[] GetAttributeValue(byte[] aRespBuf)
		{
			// The four reply-level error checks run before any parsing, so an error reply raises
			// its own code rather than a parsing error.
			if (IsCommandError(aRespBuf))
				throw new BRIParserException(BRIParserException.COMMAND_ERROR);
			
			if (IsChecksumError(aRespBuf))
				throw new BRIParserException(BRIParserException.CHECKSUM_ERROR);
			
			if (IsDisplayError(aRespBuf))
				throw new BRIParserException(BRIParserException.DISPLAY_ERROR);

			if (IsMemoryError(aRespBuf))
				throw new BRIParserException(BRIParserException.OUT_OF_MEMORY_ERROR);
			
			int iIndex, iStart;
			int iEnd = aRespBuf.Length - 1;
			
			// The value starts after the first '=' in the buffer, so a value that itself contains
			// '=' is kept whole. Example: "ATTRIB X=12\r\n" gives "12".
			iIndex = searchChars(aRespBuf, 0, iEnd, BRIConstants.EQUAL_CHAR, true);
			
			if (-1 != iIndex)
			{
				iStart = iIndex + 1;
				// The value ends at the first CR or LF after the '='. A reply with no line ending
				// raises a parsing error even when a value is present.
				iIndex = searchChars(aRespBuf, iStart, iEnd, LINE_DELIMITERS, true);
				
				if (-1 != iIndex)
				{
					// The end index is exclusive, so "=12\r" gives a size of 2, and "=\r" gives a
					// size of 0 and an empty array.
					int iSize = iIndex - iStart;
					byte[] attribIntValBuf = new byte[iSize];
					
					Array.Copy(aRespBuf, iStart, attribIntValBuf, 0, iSize);
					return attribIntValBuf;
				}
				else
					throw new BRIParserException(BRIParserException.PARSING_ERROR);
			}
			else
				throw new BRIParserException(BRIParserException.PARSING_ERROR);
		}
		
		/// <summary>Parses the given response buffer to search for the second equals '=' sign to 
		/// retrieve attribute value from the response buffer</summary>
		/// <param name="aRespBuf">BRI response containing attribute value</param>
		/// <param name="aAttribValBuf">buffer containing attribute value</param>
		/// <returns>number of bytes copied in the attribute value buffer</returns>
		/// <exception cref="BRIParserException">
		/// <ul>
		/// <li>Error Code 1: Unable to parse the response</li>
		/// <li>Error Code 2: Buffer to be copied contains more data than space available in buffer</li>
		/// <li>Error Code 20: Reader response indicates command error</li>
		/// <li>Error Code 21: Reader response indicates out of memory error</li>
		/// </ul>
		/// </exception>
		public static int GetAttributeValue(byte[] aRespBuf, byte[] aAttribValBuf)
		{
			if (IsCommandError(aRespBuf))
				throw new BRIParserException(BRIParserException.COMMAND_ERROR);
			
			if (IsChecksumError(aRespBuf))
				throw new BRIParserException(BRIParserException.CHECKSUM_ERROR);
			
			if (IsDisplayError(aRespBuf))
				throw new BRIParserException(BRIParserException.DISPLAY_ERROR);

			if (IsMemoryError(aRespBuf))
				throw new BRIParserException(BRIParserException.OUT_OF_MEMORY_ERROR);
			
			int iIndex, iStart;
			int iEnd = aRespBuf.Length - 1;
			
			iIndex = searchChars(aRespBuf, 0, iEnd, BRIConstants.EQUAL_CHAR, true);
			
			if (-1 != iIndex)
			{
				iStart = iIndex + 1;
				
				iIndex = searchChars(aRespBuf, iStart, iEnd, LINE_DELIMITERS, true);
				if (-1 != iIndex)
				{
					int iSize = iIndex - iStart;
					// The caller's buffer must hold the whole value. A longer buffer is allowed
					// and only its first iSize bytes are written.
					if (aAttribValBuf.Length < iSize)
						throw new BRIParserException(BRIParserException.BUFFER_TOO_SMALL);
					Array.Copy(aRespBuf, iStart, aAttribValBuf, 0, iSize);
					return iSize;
				}
				else
					throw new BRIParserException(BRIParserException.PARSING_ERROR);
			}
			else
				throw new BRIParserException(BRIParserException.PARSING_ERROR);
		}
		
		/// <summary>Indicates whether a BRI response is a command error response</summary>
		/// <param name="aRespBuf">BRI response</param>
		/// <returns>true if the BRI response is a command error response, false otherwise</returns>
		public static bool IsCommandError(byte[] aRespBuf)
		{
			return containsError(aRespBuf, BRIConstants.BRI_COMMAND_ERROR);
		}
		
		/// <summary>Indicates whether a BRI response is a command error response</summary>
		/// <param name="RespBuf">BRI response</param>
		/// <returns>true if the BRI response is a command error response, false otherwise</returns>
		
		public static bool IsCommandError(string RespBuf)
		{
			return IsCommandError(SupportClassAdv.ToByteArray(RespBuf));
		}
		
		/// <summary>Indicates whether a BRI reponse is a checksum error response</summary>
		/// <param name="aRespBuf">BRI response</param>
		/// <returns>true the BRI response is a checksum error response, false otherwise</returns>
		public static bool IsChecksumError(byte[] aRespBuf)
		{
			return containsError(aRespBuf, BRIConstants.BRI_INVALID_CHECKSUM);
		}
		
		/// <summary>Indicates whether a BRI reponse is a checksum error response</summary>
		/// <param name="RespBuf">BRI response</param>
		/// <returns> true the BRI response is a checksum error response, false otherwise</returns>
		
		public static bool IsChecksumError(System.String RespBuf)
		{
			return IsChecksumError(SupportClassAdv.ToByteArray(RespBuf));
		}
		
		/// <summary>Indicates whether a BRI response is a display error response</summary>
		/// <param name="aRespBuf">BRI response</param>
		/// <returns> true if the BRI response is a display error response, false otherwise</returns>
		public static bool IsDisplayError(byte[] aRespBuf)
		{
			return containsError(aRespBuf, BRIConstants.BRI_DISPLAY_ERROR);
		}
		
		/// <summary>Indicates whether a BRI response is a display error response</summary>
		/// <param name="RespBuf">BRI response</param>
		/// <returns> true if the BRI response is a display error response, false otherwise</returns>
		public static bool IsDisplayError(System.String RespBuf)
		{
			return IsDisplayError(SupportClassAdv.ToByteArray(RespBuf));
		}
		
		/// <summary>Indicates whether a BRI response is an out of memory error response</summary>
		/// <param name="aRespBuf">BRI response</param>
		/// <returns> true if the BRI response is an out of memory error response, false otherwise</returns>
		public static bool IsMemoryError(byte[] aRespBuf)
		{
			return containsError(aRespBuf, BRIConstants.BRI_OUT_OF_MEMORY_ERROR);
		}
		
		/// <summary>Indicates whetherTag field data contains the read error response from the
		/// reader</summary>
		/// <param name="aFieldData">tag field data in the form of a byte array</param>
		/// <returns> true if Tag field data contains read error response; false otherwise</returns>
		public static bool IsReadError(byte[] aFieldData)
		{
			// The field must be exactly the length of the error keyword, so a value that merely
			// starts with the keyword is not reported as an error.
			if (aFieldData.Length == BRIConstants.BRI_READ_ERROR.Length)
			{
				int pos = Compare(aFieldData, 0, BRIConstants.BRI_READ_ERROR);
				if (pos < 0)
					return false;
				else
					return true;
			}
			return false;
		}
		
		/// <summary>Indicates whether Tag field data contains the write error response from the
		/// reader</summary>
		/// <param name="aFieldData">Tag field data in the form of byte array</param>
		/// <returns>true if Tag field data contains write error response; false otherwise</returns>
		public static bool IsWriteError(byte[] aFieldData)
		{
			if (aFieldData.Length == BRIConstants.BRI_WRITE_ERROR.Length)
			{
				int pos = Compare(aFieldData, 0, BRIConstants.BRI_WRITE_ERROR);
				if (pos < 0)
					return false;
				
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// This overload checks a slice of a reply in place without copying it. len must be the
		/// slice length, and offset + len must stay within aRespBuf.
		/// </summary>
		internal static bool IsWriteError(byte[] aRespBuf, int offset, int len)
		{
			if (len == BRIConstants.BRI_WRITE_ERROR.Length)
			{
				int pos = Compare(aRespBuf, offset, BRIConstants.BRI_WRITE_ERROR);
				if (pos < 0)
					return false;
				
				return true;
			}
			return false;
		}
		
		
		/// <summary>Indicates whether Tag field data contains the privilege error response from the
		/// reader</summary>
		/// <param name="aFieldData">tag field data in the form of byte array</param>
		/// <returns> true if Tag field data contains privilege error response; false otherwise</returns>
		public static bool IsPrivilegeError(byte[] aFieldData)
		{
			// Either of the two privilege keywords counts as a privilege error. Each must match
			// the whole field length.
			if (aFieldData.Length == BRIConstants.BRI_PRIVILEGE_ERROR.Length && Compare(aFieldData, 0, BRIConstants.BRI_PRIVILEGE_ERROR) >= 0)
				return true;
			if (aFieldData.Length == BRIConstants.BRI_PRIVILEGE1_ERROR.Length && Compare(aFieldData, 0, BRIConstants.BRI_PRIVILEGE1_ERROR) >= 0)
				return true;
			
			return false;
		}
		
		internal static bool IsPrivilegeError(byte[] aRespBuf, int offset, int len)
		{
			if (len == BRIConstants.BRI_PRIVILEGE_ERROR.Length && Compare(aRespBuf, offset, BRIConstants.BRI_PRIVILEGE_ERROR) >= 0)
				return true;
			if (len == BRIConstants.BRI_PRIVILEGE1_ERROR.Length && Compare(aRespBuf, offset, BRIConstants.BRI_PRIVILEGE1_ERROR) >= 0)
				return true;
			
			return false;
		}
		
		internal static bool IsPowerError(byte[] aFieldData)
		{
			if (aFieldData.Length == BRIConstants.BRI_POWER_ERROR.Length && Compare(aFieldData, 0, BRIConstants.BRI_POWER_ERROR) >= 0)
				return true;

			return false;
		}

		internal static bool IsPowerError(byte[] aRespBuf, int offset, int len)
		{
			if (len == BRIConstants.BRI_POWER_ERROR.Length && Compare(aRespBuf, offset, BRIConstants.BRI_POWER_ERROR) >= 0)
				return true;

			return false;
		}
		
		
		internal static bool IsMemoryOverrunError(byte[] aFieldData)
		{
			if (aFieldData.Length == BRIConstants.BRI_MEMORY_OVERRUN.Length && Compare(aFieldData, 0, BRIConstants.BRI_MEMORY_OVERRUN) >= 0)
				return true;
			return false;
		}
		
		internal static bool IsMemoryOverrunError(byte[] aRespBuf, int offset, int len)
		{
			if (len == BRIConstants.BRI_MEMORY_OVERRUN.Length && Compare(aRespBuf, offset, BRIConstants.BRI_MEMORY_OVERRUN) >= 0)
				return true;
			return false;
		}

		internal static bool IsADError(byte[] aFieldData)
		{
			if (aFieldData.Length == BRI_ADERR.Length)
			{
				int pos = Compare(aFieldData, 0, BRI_ADERR);
				if (pos < 0)
					return false;
				
				return true;
			}
			return false;
		}

		internal static bool IsADError(byte[] aRespBuf, int offset, int len)
		{
			if (len == BRI_ADERR.Length)
			{
				int pos = Compare(aRespBuf, offset, BRI_ADERR);
				if (pos < 0)
					return false;

				return true;
			}
			return false;
		}

		public static bool IsPCError(byte[] aFieldData)
		{
			
			if (aFieldData.Length == BRI_PCERR.Length)
			{
                int pos = Compare(aFieldData, 0, BRI_PCERR);
				if (pos < 0)
					return false;
				
				return true;
			}
			return false;
		}

		internal static bool IsPCError(byte[] aRespBuf, int offset, int len)
		{
			if (len == BRI_PCERR.Length)
			{
                int pos = Compare(aRespBuf, offset, BRI_PCERR);
				if (pos < 0)
					return false;

				return true;
			}
			return false;
		}

		/// <summary>Indicates whether a command sent to the reader was successful</summary>
		/// <param name="aRespBuf">reader response to a BRI command; used to determine if last command was successful</param>
		/// <returns> true if last call was successful, false otherwise</returns>
		public static bool IsOK(byte[] aRespBuf)
		{
			// This checks only the start of the reply. Anything after the success keyword is
			// ignored, including further lines.
			int pos = Compare(aRespBuf, 0, BRIConstants.BRI_COMMAND_SUCCESS);
			
			if (pos < 0)
				return false;
			
			return true;
		}
		
		/// <summary>Indicates whether a command sent to the reader was successful</summary>
		/// <param name="Response">BRI response; used to determine if last command was successful</param>
		/// <returns> true if last call was successful, false otherwise</returns>
		public static bool IsOK(System.String Response)
		{			
			// Unlike the byte overload, this one throws on a null string.
			return Response.StartsWith(SupportClassAdv.ToString(BRIConstants.BRI_COMMAND_SUCCESS));
		}
		
		/// <summary>Determines whether Tag field data contains a write success response from the
		/// reader</summary>
		/// <param name="aFieldData">tag field data in the form of a byte array</param>
		/// <returns>if Tag field data contains the write success response; false otherwise.</returns>
		public static bool IsWriteOK(byte[] aFieldData)
		{
			if (aFieldData.Length == BRIConstants.BRI_WRITE_SUCCESS.Length)
			{
				int pos = Compare(aFieldData, 0, BRIConstants.BRI_WRITE_SUCCESS);
				
				if (pos < 0)
					return false;
				
				return true;
			}
			return false;
		}
		
		internal static bool IsWriteOK(byte[] aRespBuf, int offset, int len)
		{
			if (len == BRIConstants.BRI_WRITE_SUCCESS.Length)
			{
				int pos = Compare(aRespBuf, offset, BRIConstants.BRI_WRITE_SUCCESS);
				
				if (pos < 0)
					return false;
				
				return true;
			}
			return false;
		}
		
		/// <summary>Indicates whether a reader has any tags in its field of view</summary>
		/// <param name="aRespBuf">BRI response to a DISPLAY ALL command</param>
		/// <returns>true if aRespBuf is not "REF NO TAG", false otherwise</returns>
		internal static bool HasTags(byte[] aRespBuf)
		{
			// A reply that starts with the no-tag keyword means there are no tags. Any other
			// reply, including one shorter than the keyword, counts as having tags.
			int pos = Compare(aRespBuf, 0, BRIConstants.ATTRIBUTE_NOTAG);
			if (pos < 0)
				return true;
			
			return false;
		}
		
		
		/// <summary>Parses a BRI response of ReadTags and extracts Tag objects. </summary>
		/// <param name="aRespBuf">BRI response to parse</param>
		/// <param name="aFieldSeparator">tag field separators</param>
		/// <returns>an array of Tag objects, or null if no tags are available.</returns>
		/// <example> If we send the ReadTags(data(epc+userdata), "") command to a reader,
		/// we would get the following BRI response:
		/// 
		/// "333555AE1C21D296 00080008
		/// 35CA9724D40A9F4A
		/// No Tags"
		/// 
		/// Now, if we call this method and pass in this response as the first argument,
		/// the method would return an array of Tag objects with two elements. The first
		/// Tag object would contain data of "333555AE1C21D296 00080008", and the second
		/// element would contain data of "35CA9724D40A9F4A". Each Tag object has only
		/// one field.
		/// 
		/// 
		/// If we send the ReadTags(data(epc), "cs=userdata, sn") command to a reader,
		/// we would get the following BRI response:
		/// 
		/// "5E21D2963555333555AE1C21D2968A49530C5EC3 00080008, RDERR, 12345678
		/// 5E21D3123555333555AE1C21D31269F1CAF8EEC9 00080008, -PRIV-, 17342219 
		/// 5E21D2963555333555AE1C21D2968A49530C5EC3 00080008, 23891864
		/// No Tags"
		/// 
		/// Now, if we call this method and pass in this response as the first argument,
		/// the method would return an array of Tag objects with four elements. The first
		/// Tag object would contain four TagField objects: 
		/// epc=5E21D2963555333555AE1C21D2968A49530C5EC3, userdata=00080008, cs=RDERR, and sn=12345678. The second
		/// element would contain four TagField objects, too: 
		/// epc=5E21D3123555333555AE1C21D31269F1CAF8EEC9, userdata=00080008, cs=-PRIV-, and sn=17342219.
		/// The third element would contain three TagField objects (because there is no cs 
		/// value): epc=5E21D2963555333555AE1C21D2968A49530C5EC3, userdata=00080008, and sn=23891864.
		/// </example>
		public static Tag[] GetTags(byte[] aRespBuf, byte[] aFieldSeparator)
		{
			// A null or empty reply or separator returns null rather than throwing.
			if (aRespBuf == null || aRespBuf.Length == 0)
				return null;
			
			if (aFieldSeparator == null || aFieldSeparator.Length == 0)
				return null;

			if (IsCommandError(aRespBuf))
				throw new BRIParserException(BRIParserException.COMMAND_ERROR);
			
			if (IsChecksumError(aRespBuf))
				throw new BRIParserException(BRIParserException.CHECKSUM_ERROR);
			
			if (IsDisplayError(aRespBuf))
				throw new BRIParserException(BRIParserException.DISPLAY_ERROR);

			if (IsMemoryError(aRespBuf))
				throw new BRIParserException(BRIParserException.OUT_OF_MEMORY_ERROR);
			
			Tag[] arrTags = null;
			
			if (HasTags(aRespBuf))
			{
				// The LF count is an upper bound on the number of tags. Each LF ends at most one
				// line, and blank lines are skipped below.
				int lines = countLines(aRespBuf, 0, aRespBuf.Length - 1);
				
				// shouldn't have 0 lines even we have tags
				if (lines == 0)
					return null;
				
				int endPos;
				int startPos = 0;			// line start index (inclusive)
				
				int iBufLength = aRespBuf.Length - 1;
				int pos = searchChars(aRespBuf, 0, iBufLength, LINE_DELIMITERS, true);
				// pos < 1 also rejects a reply that starts with a line delimiter, because the
				// first line must be non-empty.
				if (pos < 1)
					throw new BRIParserException(BRIParserException.PARSING_ERROR);

				endPos = pos - 1;		// line end index (inclusive)
				int lineSize = endPos - startPos + 1;	// line size
				
				int tagPos;
				int index;
				Tag[] tags = new Tag[lines];
				
				int count = 0;
				
				while (pos != -1)
				{
					endPos = pos - 1;
					lineSize = endPos - startPos + 1;
					
					if (lineSize > 0)
					{
						int tempStartPos = startPos;
						// The text before the first separator becomes the tag's EPC. A line with
						// no separator becomes an EPC with no fields.
						tagPos = findFieldEndPos(aRespBuf, startPos, endPos, aFieldSeparator);
						if (tagPos >= 0)
						{
							int fieldSize = tagPos - tempStartPos + 1;
							byte[] epc = new byte[fieldSize];
							Array.Copy(aRespBuf, tempStartPos, epc, 0, fieldSize);
							
							Tag tag = new Tag(epc);
							
							// Fields start just past the separator plus one more byte, which
							// assumes a one-byte gap such as the space after ", ". Example: "ABC,
							// X" puts the fields at the "X".
							tag.TagFields = getTagFields(aRespBuf, tagPos + aFieldSeparator.Length + 1, endPos, aFieldSeparator);
							tags[count++] = tag;
						}
						else
						{
							byte[] epc = new byte[lineSize];
							Array.Copy(aRespBuf, startPos, epc, 0, lineSize);
							Tag tag = new Tag(epc);
							tags[count++] = tag;
						}
					}
					
					// Skips over every consecutive CR and LF byte, so CRLF pairs and blank lines
					// do not produce empty tags.
					startPos = searchChars(aRespBuf, endPos + 1, iBufLength, LINE_DELIMITERS, false);
					if (startPos == -1 || startPos > iBufLength)
						break;
					
					pos = searchChars(aRespBuf, startPos, iBufLength, LINE_DELIMITERS, true);
				}
				
				// The array is trimmed when blank lines or the last unterminated line left unused
				// slots. With no tags, null is returned.
				if (count == tags.Length)
					return tags;
				else
				{
					arrTags = new Tag[count];
					for (index = 0; index < count; index++)
					{
						arrTags[index] = tags[index];
					}
				}
			}
			
			return arrTags;
		}


		/// <summary>
		/// This splits a comma- or space-separated field list into names. It rejects a WHERE clause
		/// and POLL or STOP fields, and checks that parentheses are matched.
		/// </summary>
		internal static string[] parseFieldSchema(byte[] aSchemaBuf)
		{
			if (aSchemaBuf == null)
				return null;
			
			if (containsPattern(aSchemaBuf, 0, BRI_WHERE_PATTERN))
				throw new BRIParserException(BRIParserException.BRI_KEYWORD_NOT_ALLOWED);
			
			// Either a comma or a space ends a field name. Steps below assume exactly one
			// separator byte follows each field.
			byte[] seps = {(byte)',', (byte)' '};
			int numOfSeps = 1;
			
			int endPos = aSchemaBuf.Length - 1;
			
			int fieldNum = countFields(aSchemaBuf, 0, endPos, seps);
			// Allocated as the separator count plus one. Runs of separators are skipped, so fewer
			// slots may be used.
			string[] arrFields = new string[fieldNum + 1];
			
			int index = 0;
			
			int startPos = 0;
			int endIndex;
			int fieldSize;

			while (startPos <= endPos)
			{
				startPos = searchChars(aSchemaBuf, startPos, endPos, seps, false);
				
				// no more seps
				if (startPos == -1)
				{
					// Reached when the remaining text holds only separators, so a trailing ", "
					// raises a parsing error.
					throw new BRIParserException(BRIParserException.PARSING_ERROR);
				}

				endIndex = findFieldEndPos(aSchemaBuf, startPos, endPos, seps);
				if (endIndex >= 0)
				{
					// An argument list such as "data(epc, user)" contains a separator. The field
					// is extended to the next field, and only that one step is tried before
					// parentheses are declared mismatched.
					if (-1 != searchChars(aSchemaBuf, startPos, endIndex, BEGIN_PARENTHESIS, true) && 
						-1 == searchChars(aSchemaBuf, startPos, endIndex, END_PARENTHESIS, true))
					{
						// If we have a BEGIN_PARENTHESIS then we should look for beginning
						// of the next parameter and see if there is an END_PARENTHESIS.
						// If the END_PARENTHESIS is before beginning of the next parameter,
						// we should accept it.
						int newFieldStart = searchChars(aSchemaBuf, endIndex + 1 + numOfSeps, endPos, seps, false);
						if (-1 != newFieldStart)
						{
							endIndex = findFieldEndPos(aSchemaBuf, newFieldStart, endPos, seps);
							if (endIndex >= 0)
							{
								if (-1 == searchChars(aSchemaBuf, startPos, endIndex, END_PARENTHESIS, true))
								{
									throw new BRIParserException(BRIParserException.BRI_MISMATCHED_PARENTHESES);
								}
							}
							else
							{
								if (-1 == searchChars(aSchemaBuf, startPos, endPos, END_PARENTHESIS, true))
								{
									throw new BRIParserException(BRIParserException.BRI_MISMATCHED_PARENTHESES);
								}
							}
						}
						else
						{
							throw new BRIParserException(BRIParserException.BRI_MISMATCHED_PARENTHESES);
						}
					}

					if (endIndex >= 0)
					{
						fieldSize = endIndex - startPos + 1;
						
						arrFields[index++] = validateFieldSchema(aSchemaBuf, startPos, fieldSize);
						// The next search starts after one separator byte. Any further separators
						// are skipped by the non-inclusive search.
						startPos = endIndex + 1 + numOfSeps;
					}
					else
					{
						fieldSize = endPos - startPos + 1;
						arrFields[index++] = validateFieldSchema(aSchemaBuf, startPos, fieldSize);
						break;
					}
				}
				else
				{
					fieldSize = endPos - startPos + 1;
					arrFields[index++] = validateFieldSchema(aSchemaBuf, startPos, fieldSize);
					break;
				}
			}
			
			// The array has fieldNum + 1 slots, so this test never succeeds and the result is
			// always copied to a trimmed array of index entries.
			if (fieldNum == arrFields.Length)
				return arrFields;
			
			string[] fieldNamesTemp = new string[index];
			for (int i = 0; i < index; i++)
				fieldNamesTemp[i] = arrFields[i];
			
			return fieldNamesTemp;
		}

		
		/// <summary>Finds the specified pattern from the source</summary>
		/// <param name="aBuffer">the source to be searched</param>
		/// <param name="aOffset">the starting index of buffer to be search</param>
		/// <param name="aPattern">the pattern to find</param>
		/// <returns>the ending index of the pattern in the source or 
		/// -1 if the pattern does not exist in source</returns>
		internal static int Compare(byte[] aBuffer, int aOffset, byte[] aPattern)
		{
			// An empty pattern, or a pattern longer than what remains after aOffset, never
			// matches. A negative offset is not checked.
			int patternLength = aPattern.Length;
			int diff = aBuffer.Length - aOffset;
			if (patternLength <= 0 || patternLength > diff)
				return -1;
			
			int index = 0;
			while (index < patternLength)
			{
				if (aPattern[index] != aBuffer[aOffset + index])
				{
					return -1;
				}
				index++;
			}
			
			// Returns the index of the last matched byte, not the first. Example: "OK" at offset 0
			// gives 1.
			return aOffset + index - 1;
		}

		/// <summary>Determines if a character is a delimiter (only carriage returns or line feeds)</summary>
		/// <param name="aChar">character to be identified</param>
		/// <returns>true if argument is a line delimiter, false otherwise</returns>
		private static bool isLineDelimiterChar(byte aChar)
		{
			for (int iIndex = 0; iIndex < LINE_DELIMITERS.Length; iIndex++)
				if (LINE_DELIMITERS[iIndex] == aChar)
					return true;
			return false;
		}
		
		/// <summary> Returns the index in the target buffer of the first occurrence of any of the
		/// characters in the buffer aList, starting the search at the index of the
		/// target buffer specified. The search includes the start and end
		/// positions specified in the parametes of this method.
		///
		/// Paramters:
		/// aBuffer -- Target buffer
		/// aStartIndex -- Index in the target buffer to start search
		/// aEndIndex -- Index in the target buffer to end search
		/// aCharSet -- Buffer of characters to search for.
		/// fInclusive -- Determines whether to start the search inclusive of positions
		/// specified in parmaters or not
		///
		/// Returns:
		/// -1 if not matches is found
		/// >= 0 is a match is found
		///
		/// </summary>
		private static int searchChars(byte[] aBuffer, int aStartIndex, int aEndIndex, byte[] aCharSet, bool fInclusive)
		{
			int index1, index2;
			int tempPos = -1;
			
			bool bFound = false;
			
			// In inclusive mode the search finds the first byte that is in aCharSet.
			if (fInclusive == true)
			{
				for (index1 = aStartIndex; !bFound && index1 <= aEndIndex; index1++)
				{
					for (index2 = 0; index2 < aCharSet.Length; index2++)
					{
						if (aBuffer[index1] == aCharSet[index2])
						{
							tempPos = index1;
							bFound = true;
							break;
						}
					}
				}
			}
			else
			{
				// In non-inclusive mode the search finds the first byte that is not in aCharSet.
				// Callers use this to skip runs of delimiters.
				for (index1 = aStartIndex; index1 <= aEndIndex; index1++)
				{
					for (index2 = 0; index2 < aCharSet.Length; index2++)
					{
						if (aBuffer[index1] == aCharSet[index2])
						{
							break;
						}
					}
					
					if (index2 == aCharSet.Length)
					{
						tempPos = index1;
						break;
					}
				}
			}
			
			return tempPos;
		}
		
		
		
		private static bool containsError(byte[] aRespBuf, byte[] aError)
		{
			int pos = Compare(aRespBuf, 0, aError);
			
			// The error keyword must fill the whole first line, being followed by the end of the
			// buffer or a CR or LF. Longer text that starts with the keyword is not an error.
			if (pos >= 0 && (pos + 1 >= aRespBuf.Length || isLineDelimiterChar(aRespBuf[pos + 1])))
				return true;
			else
				return false;
		}

		
		private static int findFieldEndPos(byte[] aRespBuf, int aStartIndex, int aEndIndex, byte[] aFieldSeparators)
		{
			int retVal = searchChars(aRespBuf, aStartIndex, aEndIndex, aFieldSeparators, true);
			if (retVal >= 0)
				retVal--;
			return retVal;
		}

		/// <summary>Extract TagField objects from the given buffer and returns in TagFields 
		/// object using the fieldSeparator </summary>
		/// <param name="aRespBuf">buffer to be used</param>
		/// <param name="aFieldSeparator">delimiter for separating multiple TagField objects</param>
		/// <param name="aStartIndex">start location for the buffer</param>
		/// <param name="aEndIndex">end location for the buffer</param>
		/// <returns>TagFields object containing all the TagField objects or null</returns>
		private static TagFields getTagFields(byte[] aRespBuf, int aStartIndex, int aEndIndex, byte[] aFieldSeparator)
		{
			// An out-of-range start occurs when the separator sits at the very end of the line.
			// The tag then has null fields rather than an empty list.
			if (aStartIndex >= aRespBuf.Length || aEndIndex >= aRespBuf.Length)
				return null;
			
			int fieldCount = countFields(aRespBuf, aStartIndex, aEndIndex, aFieldSeparator);
			
			// The separator count plus one is the maximum number of fields. It is trimmed below
			// when fewer are produced.
			TagField[] tagFields = new TagField[fieldCount + 1];
			
			int count = 0;
			
			int fieldEndPos;
			int fieldSize;
			int index;
			int start;
			int fieldStatus;
			
			bool done = false;
			
			start = aStartIndex;
			
			int iQuotePosition;
			
			byte[] tagField;
			TagField temTagField;
			while (start <= aEndIndex)
			{
				fieldStatus = TagField.STATUS_OK;
				fieldEndPos = findFieldEndPos(aRespBuf, start, aEndIndex, aFieldSeparator);
				
				if (fieldEndPos < 0)
				{
					// We did not find the field separator, which means it is the last field
					done = true;
					fieldEndPos = aEndIndex;
				}
				
				fieldSize = fieldEndPos - start + 1;
				
				if (fieldSize >= 0)
				{
					// Jump field to check if it is just "RDERR".

					tagField = new byte[fieldSize];
					Array.Copy(aRespBuf, start, tagField, 0, fieldSize);
					
					// When a field exactly matches an error keyword, it is stored with empty data
					// and the matching status.
					if (IsReadError(tagField))
					{
						fieldStatus = TagField.STATUS_READ_ERROR;
					}
					else if (IsADError(tagField))
					{
						fieldStatus = TagField.STATUS_AD_ERROR;
					}
					else if (IsPCError(tagField))
					{
						fieldStatus = TagField.STATUS_PC_ERROR;
					}
					else if (IsMemoryOverrunError(tagField))
					{
						fieldStatus = TagField.STATUS_MEMORY_ERROR;
					}
					else if (IsPrivilegeError(tagField))
					{
						fieldStatus = TagField.STATUS_PRIVILEGE_ERROR;
					}
					
					if (fieldStatus == TagField.STATUS_OK)
					{
						//If the value in a field is a string, i.e. it contains double-quote,
						// then we should remove the quote and look only at what is inside.
						if (aRespBuf[start] == '"')
						{
							start++;
							
							iQuotePosition = searchChars(aRespBuf, start, aEndIndex, BRIConstants.DOUBLE_QUOTE_CHAR, true);
							if (iQuotePosition != -1)
							{
								fieldEndPos = iQuotePosition;
								fieldSize = fieldEndPos - start;
							}
							else
							{
								// With no closing quote, only the opening quote is dropped, which
								// shortens the field size by one.
								fieldSize--;
							}
						}
						
						if (fieldSize >= 0)
						{
							// A new copy is made only when stripping quotes changed the size.
							// Otherwise the copy taken above is reused.
							if (fieldSize != tagField.Length)
							{
								tagField = new byte[fieldSize];
								Array.Copy(aRespBuf, start, tagField, 0, fieldSize);
							}
						}
						else
						{
							tagField = new byte[0];
						}
					}
					else
						tagField = new byte[0];
					
					temTagField = new TagField(tagField, false);
					temTagField.status = fieldStatus;
					tagFields[count++] = temTagField;
					
					if (done)
					{
						break;
					}
					
					// Skips the separator and one more byte, the same rule GetTags uses for the
					// first field.
					start = fieldEndPos + aFieldSeparator.Length + 1;
				}
			}
			
			if (count == tagFields.Length)
				return new TagFields(tagFields);
			else
			{
				TagField[] fields = new TagField[count];
				
				for (index = 0; index < count; index++)
				{
					fields[index] = tagFields[index];
				}
				
				return new TagFields(fields);
			}
		}

		/// <summary>Counts the number of lines between the start and end positions in the specified buffer</summary>
		/// <param name="aRespBuf">a buffer to be used</param>
		/// <param name="aStartIndex">a starting position.</param>
		/// <param name="aEndIndex">last position</param>
		/// <returns>a number of lines.</returns>
		private static int countLines(byte[] aRespBuf, int aStartIndex, int aEndIndex)
		{
			int lines = 0;
			for (int index = aStartIndex; index <= aEndIndex; index++)
			{
				// Only LF is counted, so a reply that uses only CR as a line ending counts as zero
				// lines.
				if (aRespBuf[index] == '\n')
					lines++;
			}
			return lines;
		}
		
		/// <summary>Counts the number of fields between the start and end positions in 
		/// the specified buffer using a field separator</summary>
		/// <param name="aRespBuf">a buffer to be used</param>
		/// <param name="aStartIndex">a starting position.</param>
		/// <param name="aEndIndex">a, last position</param>
		/// <param name="aFieldSeparators">a buffer containing characters used to separate fields</param>
		/// <returns>a number of fields.</returns>
		private static int countFields(byte[] aRespBuf, int aStartIndex, int aEndIndex, byte[] aFieldSeparators)
		{
			int count = 0;
			int fieldBoundary;
			// Counts separator bytes, not fields. Consecutive separators are each counted.
			for (int i = aStartIndex; i <= aEndIndex; i = fieldBoundary + 1)
			{
				fieldBoundary = searchChars(aRespBuf, i, aEndIndex, aFieldSeparators, true);
				if (fieldBoundary < 0)
					break;

				count++;
			}
			
			return count;
		}
		
		
		/// <summary>After performing a write tests this method is used to determine if the 
		/// write has succeeded, and set the status of each TagField object to indicate success, error, privilege error, etc.</summary>
		/// <param name="tag">a Tag object to which we performed the write operation</param>
		/// <param name="aRespBuf">a BRI responce to the write operation</param>
		/// <param name="aFieldSeparator">a field separator</param>
		/// <returns>true if there were no errors, false otherwise.</returns>
		internal static bool setWriteStatus(Tag tag, byte[] aRespBuf, byte[] aFieldSeparator)
		{

			bool ret = true;	// no errors by default
			TagField[] fields = null;
			if (tag == null || aRespBuf == null || aRespBuf.Length == 0)
				return false;
			
			fields = tag.TagFields.FieldArray;
			
			if (fields == null || fields.Length == 0)
				return false;
			
			if (aFieldSeparator == null || aFieldSeparator.Length == 0)
				return false;

			
			if (IsCommandError(aRespBuf))
				throw new BRIParserException(BRIParserException.COMMAND_ERROR);
			
			if (IsChecksumError(aRespBuf))
				throw new BRIParserException(BRIParserException.CHECKSUM_ERROR);
			
			if (IsDisplayError(aRespBuf))
				throw new BRIParserException(BRIParserException.DISPLAY_ERROR);

			if (IsMemoryError(aRespBuf))
				throw new BRIParserException(BRIParserException.OUT_OF_MEMORY_ERROR);
			
			// The whole reply is also checked for field-level memory overrun and power keywords,
			// which here abort the update rather than mark a field.
			if (IsMemoryOverrunError(aRespBuf))
				throw new BRIParserException(BRIParserException.MEMORY_OVERRUN_ERROR);
			
			if (IsPowerError(aRespBuf))
				throw new BRIParserException(BRIParserException.POWER_ERROR);
			
			
			if (HasTags(aRespBuf))
			{
				int lines = countLines(aRespBuf, 0, aRespBuf.Length - 1);
				
				// we should have at least one line but not always, it may happen if there is a solution error!
				if (lines == 0)
					return false;

				int endPos;
				int startPos = 0;	// line start index (inclusive)
				
				int iBufLength = aRespBuf.Length - 1;
				int pos = searchChars(aRespBuf, 0, iBufLength, LINE_DELIMITERS, true);
				if (pos < 1)
					throw new BRIParserException(BRIParserException.PARSING_ERROR);

				
				endPos = pos - 1;		// line end index (inclusive)
				int lineSize = endPos - startPos + 1;	// line size
				
				if (lineSize > 0)
				{
					int tagPos;
					
					int fieldEndIndex;
					
					int fieldSize;
					int start;
					int index;
					int fieldStatus;
					
					bool done = false;
					
					tagPos = findFieldEndPos(aRespBuf, startPos, endPos, aFieldSeparator);
					if (tagPos >= 0)
					{
						start = tagPos + aFieldSeparator.Length + 1;		// start of tag fields
						
						index = 0;
						// The loop stops at the end of the line or after the last tag field. Extra
						// reply fields are ignored.
						while (start <= endPos && index < fields.Length)
						{
							fieldStatus = TagField.STATUS_OK;
							fieldEndIndex = findFieldEndPos(aRespBuf, start, endPos, aFieldSeparator);
							
							if (fieldEndIndex < 0)
							{
								done = true;
								fieldEndIndex = endPos;
							}
							
							fieldSize = fieldEndIndex - start + 1;
							
							if (fieldSize >= 0)
							{
								// This skip has no bound check. Callers must make sure each reply
								// field has a dirty field left, otherwise the index runs past the
								// array.
								while ( !fields[index].Dirty)
									index++;

								if (IsWriteOK(aRespBuf, start, fieldSize))
								{
									fields[index].status = TagField.STATUS_OK;
									// Only a successful write clears the dirty flag. Failed fields
									// stay dirty, so they are matched again on a retry.
									fields[index].SetDirty = false;
								}
								else if (IsWriteError(aRespBuf, start, fieldSize))
								{
									fields[index].status = TagField.STATUS_WRITE_ERROR;
									ret = false;
								}
								else if (IsADError(aRespBuf, start, fieldSize))
								{
									fields[index].status = TagField.STATUS_AD_ERROR;
									ret = false;
								}
								else if (IsPCError(aRespBuf, start, fieldSize))
								{
									fields[index].status = TagField.STATUS_PC_ERROR;
									ret = false;
								}
								else if (IsPrivilegeError(aRespBuf, start, fieldSize))
								{
									fields[index].status = TagField.STATUS_PRIVILEGE_ERROR;
									ret = false;
								}
								else
								{
									// Any reply text that is not a known status marks the field as
									// tag-not-found and makes the result false.
									fields[index].status = TagField.STATUS_UNKNOWN;
									ret = false;
								}

								if (done)
									break;
								
								start = fieldEndIndex + aFieldSeparator.Length + 1;
								index++;
							}
						}
					}
				}
			}
			return ret;
		}
		
		/// <summary>Finds the occurence of the first instance of the specified pattern in a source buffer</summary>
		/// <param name="source">a source buffer</param>
		/// <param name="offset">an index offset</param>
		/// <param name="pattern">a pattern</param>
		/// <returns>true if it finds the pattern in the source or false if it doesn't find the pattern.</returns>
		internal static bool containsPattern(byte[] source, int offset, byte[] pattern)
		{
			int max = source.Length;
			
			// The pattern may match anywhere from offset onward. pattern must be non-empty, since
			// pattern[0] is read.
			for (int i = offset; i < max; i++)
			{
				if (source[i] == pattern[0] && Compare(source, i, pattern) != -1)
					return true;
			}
			return false;
		}
		
		/// <summary>Validates the tag filter criteria used in read tag operation to confirm that synthesized functions
		/// such as "SETBITARRAY" are not included besides the keywords 'TAGTYPE' and 'WHERE'</summary>
		/// <param name="aFilterBuf">filter buffer to validate</param>
		/// <param name="fExcludeTagType">excludes tag type if this flag is set to true, otherwise excludes 'WHERE' keyword from filter
		/// In DataCollection API, ReadTag filters use the following form: "AlWAY(&lt;FUNCTION_NAME&gt; expression) WHERE TAGTYPE(&lt;number&gt;)"
		/// Now, we only want to validate the &lt;FUNCTION_NAME&gt; portion and thus set fExcludeTagType=true otherwise (false) we can 
		/// only do full filter pattern validation "&lt;FUNCTION_NAME&gt; expression WHERE &lt;tag filter rest&gt;"</param>
		internal static void validateReadFilter(byte[] aFilterBuf, bool fExcludeTagType)
		{
			if (containsPattern(aFilterBuf, 0, BRI_WHERE_PATTERN))
				throw new BRIParserException(BRIParserException.BRI_KEYWORD_NOT_ALLOWED);
			
			// Allowed filter can use tagtype as it is not used as a tag filter criteria
			// unless is specified as WHERE TAGTYPE. This criteria is not allowed
			// as it is part of the filter criteria for read operation.
			if (fExcludeTagType)
			{
				// TAGTYPE is rejected only when fExcludeTagType is true. WHERE is always rejected.
				if (containsPattern(aFilterBuf, 0, BRI_TAGTYPE_PATTERN))
					throw new BRIParserException(BRIParserException.BRI_KEYWORD_NOT_ALLOWED);
			}
		}
		
		/// <summary>Constructs a Tag object from the argument buffer using the provided field separator</summary>
		/// <param name="aTagDataBuf">buffer containing tag data</param>
		/// <param name="aFieldSeparator">buffer containing include field separator(s)</param>
		/// <returns>a Tag object contains EPC data and each field data</returns>
		internal static Tag getTag(byte[] aTagDataBuf, byte[] aFieldSeparator)
		{
			Tag retTag = null;
			
			int tagDataSize = aTagDataBuf.Length;
			int endPos = tagDataSize - 1;
			
			if (tagDataSize > 0)
			{
				// Same EPC and field split as one line of GetTags. An empty buffer returns null.
				int fieldEndPos = findFieldEndPos(aTagDataBuf, 0, endPos, aFieldSeparator);
				if (fieldEndPos >= 0)
				{
					int epcSize = fieldEndPos + 1;
					byte[] epc = new byte[epcSize];
					
					Array.Copy(aTagDataBuf, 0, epc, 0, epcSize);
					
					retTag = new Tag(epc);
					retTag.TagFields = getTagFields(aTagDataBuf, fieldEndPos + aFieldSeparator.Length + 1, endPos, aFieldSeparator);
				}
				else
				{
					byte[] epc = new byte[tagDataSize];
					
					Array.Copy(aTagDataBuf, 0, epc, 0, tagDataSize);
					retTag = new Tag(epc);
				}
			}
			
			return retTag;
		}

		
		private static string validateFieldSchema(byte[] aSchemaBuf, int iFieldStartPos, int iFieldLen)
		{
			// The keyword check is a prefix match, so any field name that starts with POLL or STOP
			// is rejected, not just an exact match.
			if (Compare(aSchemaBuf, iFieldStartPos, BRI_POLL_KEYWORD) != -1)		// POLL keyword(STARTED/STOPPED)
				throw new BRIParserException(BRIParserException.BRI_KEYWORD_NOT_ALLOWED);
			
			if (Compare(aSchemaBuf, iFieldStartPos, BRI_STOP_KEYWORD) != -1)		// STOP keyword
				throw new BRIParserException(BRIParserException.BRI_KEYWORD_NOT_ALLOWED);
			
			// The whole schema is converted to chars for every field, and then only the field's
			// range is taken.
			return new string(SupportClassAdv.ToCharArray(aSchemaBuf), iFieldStartPos, iFieldLen);
		}
	}
}
