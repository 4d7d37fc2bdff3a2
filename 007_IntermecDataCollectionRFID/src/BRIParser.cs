using System;
using System.Text;

namespace Intermec.DataCollection.RFID
{
	/// <summary>
	/// Contains methods to parse BRI commands and responses.
	/// A BRI command is composed of a BRI keyword and zero or more parameters.
	/// </summary>
	public class BRIParser
	{
		// BRI reserved keyword
		internal static readonly byte[] BRI_CONTINUOUS_KEYWORD	= Encoding.ASCII.GetBytes("CONTINUOUS");
		internal static readonly byte[] BRI_POLL_KEYWORD		= Encoding.ASCII.GetBytes("POLL");
		internal static readonly byte[] BRI_EPCID_KEYWORD		= Encoding.ASCII.GetBytes("EPCID");

		internal static readonly byte[] BRI_FIELD_SCHEMA_SEPARATOR = { (byte)',' };
		internal static readonly byte[] BEGIN_PARENTHESIS	= { (byte)'(' };	// 40 - '('
		internal static readonly byte[] END_PARENTHESIS		= { (byte)')' };	// 41 - ')'
		internal static readonly byte[] BRI_WHERE_PATTERN		= Encoding.ASCII.GetBytes("WHERE ");
		/// <summary>
		/// Carriage return (13) and line feed (10); either one ends a line, so CR LF and bare LF
		/// replies both split the same way.
		/// </summary>
		private static readonly byte[] LINE_DELIMITERS		= { 13, 10 };
		private static readonly byte[] BRI_PCERR				= Encoding.ASCII.GetBytes("PCERR");
		private static readonly byte[] BRI_ADERR				= Encoding.ASCII.GetBytes("ADERR");

		// tag field status values
		private const int STATUS_STORED = 0;
		private const int STATUS_READ_ERROR = 1;
		private const int STATUS_WRITE_ERROR = 2;
		private const int STATUS_PRIVILEGE_ERROR = 3;
		private const int STATUS_UNKNOWN_ERROR = 4;
		private const int STATUS_APP_DISABLED = 5;
		private const int STATUS_PROTOCOL_DISABLED = 6;

		/// <summary>
		/// Extract the value of an attribute from BRI command response.
		/// </summary>
		/// <param name="aRespBuf">BRI command response.</param>
		/// <returns>Value of the attribute.</returns>
		public static sbyte[] GetAttributeValue( sbyte[] aRespBuf )
		{
			// Error replies are rejected before parsing, so "ERR" alone never becomes a value.
			if ( IsCommandError( aRespBuf ) ) throw new BRIParserException( BRIParserException.COMMAND_ERROR );
			else if ( IsMemoryError( aRespBuf ) ) throw new BRIParserException( BRIParserException.OUT_OF_MEMORY_ERROR );

			sbyte[] vRetVal;
			
			int iFoundPos = -1;
			int iStartIndex = 0, iEndIndex = aRespBuf.Length - 1;
			int iValueStartPos, iValueEndPos;
			// look for the first '=' char after iStartIndex
			iFoundPos = searchChars( aRespBuf, iStartIndex, iEndIndex, BRIConstants.EQUAL_CHAR, true );
			// set the value start position
			if ( iFoundPos != -1 ) iValueStartPos = iFoundPos + 1;
			else throw new BRIParserException( BRIParserException.PARSING_ERROR );

			// look for line feed char starting at the iValueStartPos
			iFoundPos = searchChars( aRespBuf, iValueStartPos, iEndIndex, LINE_DELIMITERS, true );
			// set the value end position
			if ( iFoundPos != -1 ) iValueEndPos = iFoundPos;
			else throw new BRIParserException( BRIParserException.PARSING_ERROR );

			// Value runs from after the first '=' up to, not including, the first CR or LF. For
			// "X=ON\r\n" with '=' at 1 and CR at 4, the count is 4 - 2 = 2.
			int iValueCount = iValueEndPos - iValueStartPos;
			vRetVal = new sbyte[iValueCount];
			Array.Copy( aRespBuf, iValueStartPos, vRetVal, 0, iValueCount );
			return vRetVal;
		}

		/// <summary>
		/// Extract the value of an attribute from BRI command response and 
		/// copt the value to the specified attribute value buffer.
		/// </summary>
		/// <param name="aRespBuf">BRI command response.</param>
		/// <param name="aAttribValBuf">The buffer to receive the attribute value.</param>
		/// <returns>Number of bytes copied to the specified buffer.</returns>
		public static int GetAttributeValue( sbyte[] aRespBuf, sbyte[] aAttribValBuf )
		{
			if ( IsCommandError( aRespBuf ) ) throw new BRIParserException( BRIParserException.COMMAND_ERROR );
			else if ( IsMemoryError( aRespBuf ) ) throw new BRIParserException( BRIParserException.OUT_OF_MEMORY_ERROR );

			int iFoundPos = -1;
			int iStartIndex = 0, iEndIndex = aRespBuf.Length - 1;
			int iValueStartPos, iValueEndPos;
			// look for the first '=' char after iStartIndex
			iFoundPos = searchChars( aRespBuf, iStartIndex, iEndIndex, BRIConstants.EQUAL_CHAR, true );
			// set the value start position
			if ( iFoundPos != -1 ) iValueStartPos = iFoundPos + 1;
			else throw new BRIParserException( BRIParserException.PARSING_ERROR );

			// look for line feed char starting at the iValueStartPos
			iFoundPos = searchChars( aRespBuf, iValueStartPos, iEndIndex, LINE_DELIMITERS, true );
			// set the value end position
			if ( iFoundPos != -1 ) iValueEndPos = iFoundPos;
			else throw new BRIParserException( BRIParserException.PARSING_ERROR );

			int iValueCount = iValueEndPos - iValueStartPos;
			// A caller buffer shorter than the value throws rather than truncating; a longer
			// buffer keeps its extra bytes.
			if ( aAttribValBuf.Length < iValueCount ) throw new BRIParserException( BRIParserException.BUFFER_TOO_SMALL );
			Array.Copy( aRespBuf, iValueStartPos, aAttribValBuf, 0, iValueCount );
			return iValueCount;
		}

		/// <summary>
		/// Determine whether there is an error reported based upon the data returned
		/// by the reader in response to a BRI command.
		/// </summary>
		/// <param name="aRespBuf">Response bytes returned by the reader.</param>
		/// <returns>true if the received BRI command failed.</returns>
		public static bool IsCommandError( sbyte[] aRespBuf )
		{
			// Matches only when "ERR" opens the reply and is followed by CR, LF or the end of the
			// buffer; "ERROR..." or a later "ERR" does not count.
			return containsError( aRespBuf, BRIConstants.BRI_COMMAND_ERROR );
		}

		/// <summary>
		/// Determine whether there is an error reported based upon the data returned
		/// by the reader in response to a BRI command.
		/// </summary>
		/// <param name="aRespBuf">Response bytes returned by the reader.</param>
		/// <returns>true if the reader reported an out of memory error.</returns>
		public static bool IsMemoryError( sbyte[] aRespBuf )
		{
			return containsError( aRespBuf, BRIConstants.BRI_OUT_OF_MEMORY_ERROR );
		}

		/// <summary>
		/// Determine whether the data returned indicates an error.
		/// </summary>
		/// <param name="aFieldData">Field data returned by the reader.</param>
		/// <returns>true if the received data indicates a RDERR.</returns>
		public static bool IsReadError( sbyte[] aFieldData )
		{
			// The length must equal the keyword length exactly, so a field that only starts with
			// "RDERR" is stored data, not an error.
			if ( aFieldData.Length == BRIConstants.BRI_READ_ERROR.Length )
			{
				int pos = Compare( aFieldData, 0, BRIConstants.BRI_READ_ERROR );
				return ( pos >= 0 ) ? true : false;
			}
			return false;
		}

		/// <summary>
		/// Determine whether the data returned indicates an error.
		/// </summary>
		/// <param name="aFieldData">Field data returned by the reader.</param>
		/// <returns>true if the received data indicates a WRERR.</returns>
		public static bool IsWriteError( sbyte[] aFieldData )
		{
			if ( aFieldData.Length == BRIConstants.BRI_WRITE_ERROR.Length )
			{
				int pos = Compare( aFieldData, 0, BRIConstants.BRI_WRITE_ERROR );
				return ( pos >= 0 ) ? true : false;
			}
			return false;
		}

		/// <summary>
		/// Checks a slice of a larger reply in place; len must be the slice length so a longer
		/// field is not taken for the keyword.
		/// </summary>
		internal static bool IsWriteError( sbyte[] aRespBuf, int offset, int len )
		{
			if ( len == BRIConstants.BRI_WRITE_ERROR.Length )
			{
				int pos = Compare( aRespBuf, offset, BRIConstants.BRI_WRITE_ERROR );
				return ( pos >= 0 ) ? true : false;
			}
			return false;
		}

		/// <summary>
		/// Determine whether the data returned indicates an error.
		/// </summary>
		/// <param name="aFieldData">Field data returned by the reader.</param>
		/// <returns>true if the received data indicates a PRVERR.</returns>
		public static bool IsPrivilegeError( sbyte[] aFieldData )
		{
			if ( aFieldData.Length == BRIConstants.BRI_PRIVILEGE_ERROR.Length )
			{
				int pos = Compare( aFieldData, 0, BRIConstants.BRI_PRIVILEGE_ERROR );
				return ( pos >= 0 ) ? true : false;
			}
			return false;
		}

		internal static bool IsPrivilegeError( sbyte[] aRespBuf, int offset, int len )
		{
			if ( len == BRIConstants.BRI_PRIVILEGE_ERROR.Length )
			{
				int pos = Compare( aRespBuf, offset, BRIConstants.BRI_PRIVILEGE_ERROR );
				return ( pos >= 0 ) ? true : false;
			}
			return false;
		}

		/// <summary>
		/// Determine whether the data returned indicates an error.
		/// </summary>
		/// <param name="aFieldData">Field data returned by the reader.</param>
		/// <returns>true if the received data indicates a ADERR.</returns>
		public static bool IsADError( sbyte[] aFieldData )
		{
			if ( aFieldData.Length == BRI_ADERR.Length )
			{
				int pos = Compare( aFieldData, 0, BRI_ADERR );
				return ( pos >= 0 ) ? true : false;
			}
			return false;
		}

		internal static bool IsADError( sbyte[] aRespBuf, int offset, int len )
		{
			if ( len == BRI_ADERR.Length )
			{
				int pos = Compare( aRespBuf, offset, BRI_ADERR );
				return ( pos >= 0 ) ? true : false;
			}
			return false;
		}

		/// <summary>
		/// Determine whether the data returned indicates an error.
		/// </summary>
		/// <param name="aFieldData">Field data returned by the reader.</param>
		/// <returns>true if the received data indicates a PCERR.</returns>
		public static bool IsPCError( sbyte[] aFieldData )
		{
			if ( aFieldData.Length == BRI_PCERR.Length )
			{
				int pos = Compare( aFieldData, 0, BRI_PCERR );
				return ( pos >= 0 ) ? true : false;
			}
			return false;
		}
		
		internal static bool IsPCError( sbyte[] aRespBuf, int offset, int len )
		{
			if ( len == BRI_PCERR.Length )
			{
				int pos = Compare( aRespBuf, offset, BRI_PCERR );
				return ( pos >= 0 ) ? true : false;
			}
			return false;
		}

		/// <summary>
		/// Determine whether the data returned indicates that the operation
		/// succeeded.
		/// </summary>
		/// <param name="aRespBuf">Response bytes returned by the reader.</param>
		/// <returns>true if the received data indicates a success.</returns>
		public static bool IsOK( sbyte[] aRespBuf )
		{
			// Only the start of the reply is checked; any bytes may follow "OK>".
			int pos = Compare( aRespBuf, 0, BRIConstants.BRI_COMMAND_SUCCESS );
			return ( pos >= 0 ) ? true : false;
		}

		public static bool IsWriteOK( sbyte[] aFieldData )
		{
			if ( aFieldData.Length == BRIConstants.BRI_WRITE_SUCCESS.Length )
			{
				int pos = Compare( aFieldData, 0, BRIConstants.BRI_WRITE_SUCCESS );
				return ( pos >= 0 ) ? true : false;
			}
			return false;
		}
		
		internal static bool IsWriteOK( sbyte[] aRespBuf, int offset, int len )
		{
			if ( len == BRIConstants.BRI_WRITE_SUCCESS.Length )
			{
				int pos = Compare( aRespBuf, offset, BRIConstants.BRI_WRITE_SUCCESS );
				return ( pos >= 0 ) ? true : false;
			}
			return false;
		}

		internal static bool HasTags( sbyte[] aRespBuf )
		{
			// True when the reply does not begin with "NOTAG"; an empty reply also counts as
			// having tags.
			int pos = Compare( aRespBuf, 0, BRIConstants.ATTRIBUTE_NOTAG );
			return ( pos >= 0 ) ? false : true;
		}
		
		/// <summary>
		/// Convert tag IDs to an array of Tag objects.
		/// </summary>
		/// <param name="aRespBuf">Tag IDs returned by reader.</param>
		/// <param name="aFieldSeparator">Delimiter to separate tag ID and each field.</param>
		/// <returns>An array of Tag objects.</returns>
		public static Tag[] GetTags( sbyte[] aRespBuf, sbyte[] aFieldSeparator )
		{
			// Null or empty input returns null instead of throwing; an empty separator would make
			// every field search fail.
			if ( aRespBuf == null || aRespBuf.Length == 0 ) return null;
			else if ( aFieldSeparator == null || aFieldSeparator.Length == 0 ) return null;
			if ( IsCommandError( aRespBuf ) ) throw new BRIParserException( BRIParserException.COMMAND_ERROR );
			else if ( IsMemoryError( aRespBuf ) ) throw new BRIParserException( BRIParserException.OUT_OF_MEMORY_ERROR );

			Tag[] vRetVal = null;
			if ( HasTags(aRespBuf) == true )
			{
				// Counts LF bytes only, which sets the upper limit on tags; a last line with no LF
				// is never reached by the loop.
				int iNumLines = countLines( aRespBuf, 0, aRespBuf.Length - 1 );
				if ( iNumLines == 0 ) return null;
				int iEndIndex = aRespBuf.Length - 1;
				// The response always starts with "OK\n" etc..., so the line delimiter must be found here
				// or it is an error.
				int iNextStart = searchChars( aRespBuf, 0, iEndIndex, LINE_DELIMITERS, true );
				// A delimiter at index 0 or none at all is a parsing error: the first line must
				// hold at least one byte.
				if ( iNextStart < 1 ) throw new BRIParserException( BRIParserException.PARSING_ERROR );
				int iStartIndex = 0;
				int iEndPos = 0;
				int iLineLen;
				Tag[] vTags = new Tag[iNumLines];
				int iCount = 0;
				while ( iNextStart != -1 )
				{
					iEndPos = iNextStart - 1;
					iLineLen = iEndPos - iStartIndex + 1;
					if ( iLineLen > 0 )
					{
						int iTagIDStartPos = iStartIndex;
						// Returns the index of the last tag ID byte just before the separator;
						// fields start after the separator plus one more byte.
						int iEndingSeparatorPos = findFieldEndPos( aRespBuf, iStartIndex, iEndPos, SupportClassAdv.ToByteArray( aFieldSeparator ) );
						if ( iEndingSeparatorPos >= 0 )		// contains tag fields
						{
							// With ID "AB", a one-byte separator and position 1, the length is 2
							// and the separator is left out.
							int iTagIDLen = iEndingSeparatorPos - iTagIDStartPos + 1;
							sbyte[] vTagBuf = new sbyte[iTagIDLen];
							Array.Copy( aRespBuf, iTagIDStartPos, vTagBuf, 0, iTagIDLen );
							Tag tag = new Tag( vTagBuf );
							tag.TagFields = getTagFields(
								aRespBuf, iEndingSeparatorPos + aFieldSeparator.Length + 1,
								iEndPos, SupportClassAdv.ToByteArray( aFieldSeparator )
								);
							vTags[iCount++] = tag;
						}
						else	// no fields found
						{
							sbyte[] vTagBuf = new sbyte[iLineLen];
							Array.Copy( aRespBuf, iStartIndex, vTagBuf, 0, iLineLen );
							Tag tag = new Tag( vTagBuf );
							vTags[iCount++] = tag;
						}
					}
					// look for the next line
					iStartIndex = searchChars( aRespBuf, iEndPos + 1, iEndIndex, LINE_DELIMITERS, false );
					// look for the ending of the next line
					if ( iStartIndex != -1 && iStartIndex <= iEndIndex )
						iNextStart = searchChars( aRespBuf, iStartIndex, iEndIndex, LINE_DELIMITERS, true );
					else break;
				}
				// Lines that were empty are dropped, so the array is trimmed to the tags actually
				// built.
				if ( iCount == vTags.Length ) return vTags;
				vRetVal = new Tag[iCount];
				for ( int i=0; i<iCount; i++ )
					vRetVal[i] = vTags[i];
			}
			return vRetVal;
		}

		internal static string[] parseFieldSchema( sbyte[] aSchemaBuf )
		{
			if ( aSchemaBuf == null ) return null;
			// A field list holding "WHERE " anywhere is refused, since a filter clause does not
			// belong in a field list.
			if ( containsPattern( aSchemaBuf, 0, BRI_WHERE_PATTERN ) == true )
				throw new BRIParserException( BRIParserException.BRI_KEYWORD_NOT_ALLOWED );
			int iSeparatorLen = BRI_FIELD_SCHEMA_SEPARATOR.Length;
			int iEndIndex = aSchemaBuf.Length - 1;
			// separate tag fields with comma(,)
			int iFieldCount = countFields( aSchemaBuf, 0, iEndIndex, BRI_FIELD_SCHEMA_SEPARATOR );
			string[] vTemp;
			// One more slot than commas, because n separators give at most n + 1 fields.
			string[] vRetVal = new string[iFieldCount + 1];
			int iCount = 0;
			int iStartIndex = 0;
			int iEndingSeparatorPos;
			while ( iStartIndex <= iEndIndex )
			{
				int iFieldLen;
				iEndingSeparatorPos = findFieldEndPos( aSchemaBuf, iStartIndex, iEndIndex, BRI_FIELD_SCHEMA_SEPARATOR );
				if ( iEndingSeparatorPos >= 0 )	// there are more fields
				{
					// Leading spaces are skipped; a field that is all spaces is taken as empty.
					iStartIndex = searchChars( aSchemaBuf, iStartIndex, iEndingSeparatorPos, BRIConstants.SPACE_CHAR, false );
					if ( iStartIndex == -1 ) iStartIndex = iEndingSeparatorPos + 1;
					// if there is an open parentheses '(' ahead of this position without a matching parentheses, we need to skip past
					// the ",". We assume that the next "," we find is the one we want, but this could be wrong.
					if ( searchChars( aSchemaBuf, iStartIndex, iEndingSeparatorPos, BEGIN_PARENTHESIS, true ) != -1 )
					{
						if ( searchChars( aSchemaBuf, iStartIndex, iEndingSeparatorPos, END_PARENTHESIS, true ) == -1 )
						{
							// With an unclosed '(' before the comma, that comma is read as part of
							// the field and the search moves to the next comma, so "A(1,2),B"
							// yields "A(1,2)".
							iEndingSeparatorPos = findFieldEndPos( aSchemaBuf, iEndingSeparatorPos + 1 + iSeparatorLen, iEndIndex, BRI_FIELD_SCHEMA_SEPARATOR );
							if ( iEndingSeparatorPos >= 0 )
							{
								if ( searchChars( aSchemaBuf, iStartIndex, iEndingSeparatorPos, END_PARENTHESIS, true ) == -1 )
									throw new BRIParserException( BRIParserException.BRI_MISMATCHED_PARENTHESES );
							}
							else if ( searchChars( aSchemaBuf, iStartIndex, iEndIndex, END_PARENTHESIS, true ) == -1 )
								throw new BRIParserException( BRIParserException.BRI_MISMATCHED_PARENTHESES );
						}
					}
					// Can be -1 here only after the parenthesis step found no further comma; the
					// rest of the buffer then forms the last field.
					if ( iEndingSeparatorPos >= 0 )
					{
						iFieldLen = iEndingSeparatorPos - iStartIndex + 1;
						vRetVal[iCount++] = validateFieldSchema( aSchemaBuf, iStartIndex, iFieldLen );
						// Skips the separator plus one byte, for the same reason as in GetTags.
						iStartIndex = iEndingSeparatorPos + 1 + iSeparatorLen;
					}
					else // this is the last field
					{
						iFieldLen = iEndIndex - iStartIndex + 1;
						vRetVal[iCount++] = validateFieldSchema( aSchemaBuf, iStartIndex, iFieldLen );
						break;
					}
				}
				else	// this is the last field
				{
					iFieldLen = iEndIndex - iStartIndex + 1;
					vRetVal[iCount++] = validateFieldSchema( aSchemaBuf, iStartIndex, iFieldLen );
					break;
				}
			}
			
			// A list with unclosed parentheses yields fewer fields than commas and is copied into
			// a shorter array.
			if (vRetVal.Length == iCount) return vRetVal;
			vTemp = new String[iCount];
			for (int i=0; i<iCount; i++)
				vTemp[i] = vRetVal[i];
			return vTemp;
		}

		/// <summary>
		/// Returns the index of the last matched byte, or -1 on mismatch, on an empty pattern, or
		/// when the pattern runs past the buffer end. Bytes over 127 in the pattern never match,
		/// since buffer bytes are signed.
		/// </summary>
		internal static int Compare( sbyte[] aBuffer, int aOffset, byte[] aPattern )
		{
			if ( aPattern.Length == 0 || aPattern.Length > aBuffer.Length - aOffset ) return -1;
			int i;
			for ( i = 0; i < aPattern.Length; i++ )
				if ( aPattern[i] != aBuffer[aOffset+i] ) return -1;
			return aOffset + i - 1;
		}

		private static bool isLineDelimiterChar( sbyte aChar )
		{
			for ( int i = 0; i < LINE_DELIMITERS.Length; i++ )
				if ( LINE_DELIMITERS[i] == aChar ) return true;
			return false;
		}

		/// <summary>
		/// Search the buffer between aStartIndex and aEndIndex, inclusively, and find
		/// the first occurrence of one of the specified characters.
		/// </summary>
		/// <param name="aCharSet">Array of characters to search.</param>
		/// <param name="aStartIndex">Starting position</param>
		/// <param name="aEndIndex">Ending position</param>
		/// <param name="fInclusive">Determines if the search is inclusive.</param>
		/// <returns>index where first occurence is found or -1.</returns>
		private static int searchChars( sbyte[] aBuffer, int aStartIndex, int aEndIndex, byte[] aCharSet, bool fInclusive )
		{
			int iValuePos = -1;
			if (fInclusive == true)
			{
				bool bFound = false;
				for (int i = aStartIndex; !bFound && i <= aEndIndex ; i++)
					for (int j = 0; j < aCharSet.Length; j++)
						if (aBuffer[i] == aCharSet[j])
						{
							iValuePos = i;
							bFound = true;
							break;
						}
			}
			else	// search for char that is not in charset
			{
				for (int i = aStartIndex; i <= aEndIndex; i++)
				{
					int j;
					for (j = 0; j < aCharSet.Length; j++)
						if (aBuffer[i] == aCharSet[j]) break;
					if (j == aCharSet.Length)
					{
						iValuePos = i;
						break;
					}
				}
			}
			return iValuePos;
		}

		private static bool containsError( sbyte[] aRespBuf, byte[] aError )
		{
			int pos = Compare( aRespBuf, 0, aError );
			if ( pos >= 0 )
				if ( pos + 1 < aRespBuf.Length ) return isLineDelimiterChar( aRespBuf[pos+1] );
				else return true;
			else return false;
		}

		/// <summary>
		/// Returns the index just before the separator, so "ID,F" with separator "," gives 1, the
		/// last byte of "ID".
		/// </summary>
		private static int findFieldEndPos( sbyte[] aRespBuf, int aStartIndex, int aEndIndex, byte[] aFieldSeparator )
		{
			int endPos;
			for ( int i=aStartIndex; i <= aEndIndex; i++ )
			{
				if ( aRespBuf[i] == (sbyte)aFieldSeparator[0] )
					if ( (endPos = Compare( aRespBuf, i, aFieldSeparator )) != -1 )
						return endPos - aFieldSeparator.Length;
			}
			return -1;
		}

		private static TagFields getTagFields( sbyte[] aRespBuf, int aStartIndex, int aEndIndex, byte[] aFieldSeparator )
		{
			// A field start past the buffer end means no data follows the last separator; the tag
			// then has no field object at all.
			if ( aStartIndex >= aRespBuf.Length || aEndIndex >= aRespBuf.Length ) return null;
			int iNumFields = countFields( aRespBuf, aStartIndex, aEndIndex, aFieldSeparator );
			TagField[] vTempFields = new TagField[iNumFields+1];
			int iCount = 0;
			int iValueStartPos = aStartIndex;
			int iEndingSeparatorPos;
			sbyte[] vFieldValue;
			int iValueCount;
			bool vLastField = false;
			while ( iValueStartPos <= aEndIndex )
			{
				int iStatus = STATUS_STORED;
				iEndingSeparatorPos = findFieldEndPos( aRespBuf, iValueStartPos, aEndIndex, aFieldSeparator );
				if ( iEndingSeparatorPos < 0 )	// this is the last field
				{
					vLastField = true;
					iEndingSeparatorPos = aEndIndex;
				}
				iValueCount = iEndingSeparatorPos - iValueStartPos + 1;
				if ( iValueCount >= 0 )
				{
					vFieldValue = new sbyte[iValueCount];
					Array.Copy( aRespBuf, iValueStartPos, vFieldValue, 0, iValueCount );

					// Exact-length error keywords mark the field as not stored and give it an
					// empty value.
					if ( IsReadError( vFieldValue ) ) iStatus = STATUS_READ_ERROR;
					else if ( IsADError( vFieldValue ) ) iStatus = STATUS_APP_DISABLED;
					else if ( IsPCError( vFieldValue ) ) iStatus = STATUS_PROTOCOL_DISABLED;
					if ( iStatus == STATUS_STORED )
					{
						// The opening quote is dropped; the value ends at the next '"' even when
						// that lies beyond this field's separator, and with no closing quote only
						// the leading quote is removed.
						if ( aRespBuf[iValueStartPos] == '"' )
						{
							iValueStartPos++;
							int iQuotePos = searchChars( aRespBuf, iValueStartPos, aEndIndex, BRIConstants.DOUBLE_QUOTE_CHAR, true );
							if ( iQuotePos != -1 )
							{
								iEndingSeparatorPos = iQuotePos;
								iValueCount = iEndingSeparatorPos - iValueStartPos;
							}
							else iValueCount--;
						}
						if ( iValueCount >= 0 )
						{
							if ( iValueCount != vFieldValue.Length )
							{
								vFieldValue = new sbyte[iValueCount];
								Array.Copy( aRespBuf, iValueStartPos, vFieldValue, 0, iValueCount );
							}
						}
						else
						{
							vFieldValue = new sbyte[0];
						}
					}
					// the field is not stored
					else 
					{
						vFieldValue = new sbyte[0];
					}
					TagField field = new TagField( vFieldValue, false );
					field.status = iStatus;
					vTempFields[iCount++] = field;
					// The next field starts after the separator plus one more byte, matching how
					// the ID end was found.
					if ( vLastField == false )
						iValueStartPos = iEndingSeparatorPos + aFieldSeparator.Length + 1;
					else break;
				}
			}
			// Array sized as separators + 1; trimmed when quotes or an early end leave fewer
			// fields.
			if (iCount == vTempFields.Length) return new TagFields(vTempFields);
			TagField[] vFields = new TagField[iCount];
			for (int i=0; i<iCount; i++)
				vFields[i] = vTempFields[i];
			return new TagFields(vFields);
		}

		private static int countLines( sbyte[] aRespBuf, int aStartIndex, int aEndIndex )
		{
			int iCount = 0;
			for ( int i=aStartIndex; i <= aEndIndex; i++ )
				if ( aRespBuf[i] == '\n' ) iCount++;
			return iCount;
		}

		private static int countFields( sbyte[] aRespBuf, int aStartIndex, int aEndIndex, byte[] aFieldSeparator )
		{
			int iCount = 0;
			int iFound;
			for ( int i=aStartIndex; i <= aEndIndex; i++ )
			{
				if ( aRespBuf[i] == (sbyte)aFieldSeparator[0] )
					if ( (iFound = Compare( aRespBuf, i, aFieldSeparator )) != -1 )
					{
						iCount++;
						i = iFound;
					}
			}
			return iCount;
		}
		
		/// <summary>
		/// Writes each field result back to the dirty fields of the tag in order; returns false if
		/// any field failed or input is missing. Only the first line of the reply is read.
		/// </summary>
		internal static bool setWriteStatus( Tag tag, sbyte[] aRespBuf, byte[] aFieldSeparator )
		{
			bool retVal = true;
			TagField[] fields = null;
			if ( tag == null ) return false;
			else if ( aRespBuf == null || aRespBuf.Length == 0 ) return false;
			else
			{
				fields = tag.TagFields.FieldArray;
				if ( fields == null || fields.Length == 0 ) return false;
				else if ( aFieldSeparator == null || aFieldSeparator.Length == 0 ) return false;
				if ( IsCommandError( aRespBuf ) ) throw new BRIParserException( BRIParserException.COMMAND_ERROR );
				else if ( IsMemoryError( aRespBuf ) ) throw new BRIParserException( BRIParserException.OUT_OF_MEMORY_ERROR );

				if ( HasTags(aRespBuf) == true )
				{
					int iNumLines = countLines( aRespBuf, 0, aRespBuf.Length - 1 );
					if ( iNumLines == 0 ) return false;
					int iEndIndex = aRespBuf.Length - 1;
					// The response always starts with "OK\n" etc..., so the line delimiter must be found here
					// or it is an error.
					int iNextStart = searchChars( aRespBuf, 0, iEndIndex, LINE_DELIMITERS, true );
					if ( iNextStart < 1 ) throw new BRIParserException( BRIParserException.PARSING_ERROR );

					int iStartIndex = 0;
					int iEndPos = iNextStart - 1;
					int iLineLen = iEndPos - iStartIndex + 1;
					if ( iLineLen > 0 )
					{
						int iTagIDStartPos = iStartIndex;
						int iEndingSeparatorPos = findFieldEndPos( aRespBuf, iStartIndex, iEndPos, aFieldSeparator );
						if ( iEndingSeparatorPos >= 0 )		// contains tag fields
						{
							iStartIndex = iEndingSeparatorPos + aFieldSeparator.Length + 1;
							int iCount = 0;
							bool vLastField = false;
							while ( iStartIndex <= iEndPos && iCount < fields.Length )
							{
								iEndingSeparatorPos = findFieldEndPos( aRespBuf, iStartIndex, iEndPos, aFieldSeparator );
								if ( iEndingSeparatorPos < 0 )	// this is the last field
								{
									vLastField = true;
									iEndingSeparatorPos = iEndPos;
								}
								int iValueCount = iEndingSeparatorPos - iStartIndex + 1;
								if ( iValueCount >= 0 )
								{
									// Clean fields get no result, so each entry in the reply goes
									// to the next dirty field; this runs past the array end if
									// fewer fields are dirty than entries returned.
									for (; !fields[iCount].Dirty; iCount++) ;
									if ( IsWriteOK( aRespBuf, iStartIndex, iValueCount ) )
									{
										fields[iCount].status = STATUS_STORED;
										// Only a successful write clears the dirty flag; failed
										// fields stay dirty with their error status.
										fields[iCount].SetDirty = false;
									}
									else if ( IsWriteError( aRespBuf, iStartIndex, iValueCount ) )
									{
										fields[iCount].status = STATUS_WRITE_ERROR;
										retVal = false;
									}
									else if ( IsADError( aRespBuf, iStartIndex, iValueCount ) )
									{
										fields[iCount].status = STATUS_APP_DISABLED;
										retVal = false;
									}
									else if ( IsPCError( aRespBuf, iStartIndex, iValueCount ) )
									{
										fields[iCount].status = STATUS_PROTOCOL_DISABLED;
										retVal = false;
									}
									else if ( IsPrivilegeError( aRespBuf, iStartIndex, iValueCount ) )
									{
										fields[iCount].status = STATUS_PRIVILEGE_ERROR;
										retVal = false;
									}
									else
									{
										fields[iCount].status = STATUS_UNKNOWN_ERROR;
										retVal = false;
									}
									if ( vLastField == false )
									{
										iStartIndex = iEndingSeparatorPos + aFieldSeparator.Length + 1;
										iCount++;
									}
									else break;
								}
							}
						}
					}
				}
				return retVal;
			}
		}

		/// <summary>
		/// Returns true if the specified byte array contains the specified
		/// pattern.
		/// </summary>
		/// <param name="source">The byte array to be examined.</param>
		/// <param name="offset">Starting position for the examination.</param>
		/// <param name="pattern">The pattern this method is looking for in the specified byte array.</param>
		/// <returns>true if the specified byte array contains the specified pattern.</returns>
		internal static bool containsPattern( sbyte[] source, int offset, byte[] pattern )
		{
			int srcLen = source.Length;
			// Scans from offset to the end; an empty pattern here throws on reading pattern[0].
			for ( int i=offset; i<srcLen; i++ )
				if ( source[i] == (sbyte)pattern[0] )
					if ( Compare( source, i, pattern ) != -1 ) return true;
			return false;
		}

		internal static void validateReadFilter( sbyte[] aFilterBuf )
		{
			if ( containsPattern( aFilterBuf, 0, BRI_WHERE_PATTERN ) == true )
				throw new BRIParserException( BRIParserException.BRI_KEYWORD_NOT_ALLOWED );
		}

		internal static Tag getTag( sbyte[] aTagDataBuf, byte[] aFieldSeparator )
		{
			Tag tag = null;
			int iBufLen = aTagDataBuf.Length;
			int iEndIndex = iBufLen - 1;
			if ( iBufLen > 0 )
			{
				int iEndingSeparatorPos = findFieldEndPos( aTagDataBuf, 0, iEndIndex, aFieldSeparator );
				if ( iEndingSeparatorPos >= 0 )		// contains tag fields
				{
					// The ID runs from index 0 up to the last byte before the separator, so its
					// length is the position plus one.
					int iTagIDLen = iEndingSeparatorPos + 1;
					sbyte[] vTagBuf = new sbyte[iTagIDLen];
					Array.Copy( aTagDataBuf, 0, vTagBuf, 0, iTagIDLen );
					tag = new Tag( vTagBuf );
					tag.TagFields = getTagFields(
						aTagDataBuf, iEndingSeparatorPos + aFieldSeparator.Length + 1,
						iEndIndex, aFieldSeparator
						);
				}
				else	// no fields found
				{
					sbyte[] vTagBuf = new sbyte[iBufLen];
					Array.Copy( aTagDataBuf, 0, vTagBuf, 0, iBufLen );
					tag = new Tag( vTagBuf );
				}
			}
			return tag;
		}
		
		private static string validateFieldSchema( sbyte[] aSchemaBuf, int iFieldStartPos, int iFieldLen )
		{
			// neither pattern should be in field
			if ( Compare( aSchemaBuf, iFieldStartPos, BRIConstants.TAGID_KEYWORD ) != -1 ||
				Compare( aSchemaBuf, iFieldStartPos, BRI_EPCID_KEYWORD ) != -1 ||
				Compare( aSchemaBuf, iFieldStartPos, BRI_CONTINUOUS_KEYWORD ) != -1 ||
				Compare( aSchemaBuf, iFieldStartPos, BRI_POLL_KEYWORD ) != -1 )
				throw new BRIParserException( BRIParserException.BRI_KEYWORD_NOT_ALLOWED );
			// The whole buffer is changed to chars, then the field slice is taken, so the offsets
			// match byte positions.
			return new String( SupportClassAdv.ToCharArray(aSchemaBuf), iFieldStartPos, iFieldLen );
		}
	}
}
