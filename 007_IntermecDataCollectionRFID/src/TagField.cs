namespace Intermec.DataCollection.RFID
{
	using System;

	/// <summary> Tag Protocol Tag Field Object.
	/// 
	/// This object references a Tag Field read from or written to the RFID tag.
	/// The <c>TagField</c> object is also used to specify fields to be read
	/// or to be written.  In the case of write operations, the Tag Field object
	/// encapsulates the EPC data to be written.
	/// <p> 
	/// The value of the TagField is converted to and from its binary form as follows:
	/// <ul> 
	/// <li> The numeric properties will either return/accept a string in the form of
	/// '[0-9]+', in which the value is represented as an <c>int</c>; or
	/// a string in the form of 'H[0-9a-fA-F]+', in which the value is
	/// represented as an <c>int</c> converted from the hex value.
	/// <li> The <c>DataString</c> property returns/accepts the ASCII string value
	/// formed from the 8-bit, unsigned characters.
	/// <li> The <c>Data</c> property simply returns/accepts the raw binary data.
	/// </ul> 
	/// <p> 
	/// This object is also used to access Access Password and Kill Password data.
	/// In these cases, the <c>DataInt</c> property it will be used to access the
	/// 32-bit word (unsigned int) value of the password.  Use of the <c>DataString</c>
	/// property is permitted for reading and initializing the Access Password and
	/// Kill Password data.  Use of the <c>Data</c> property is permitted for
	/// reading and initializing from a source which provides an Access Password
	/// or Kill Password 'tag field' in binary form.
	/// </summary> 
	public class TagField
	{
        // FieldStatusCode values
        public const int STATUS_OK = 0;
        public const int STATUS_READ_ERROR = 1;
        public const int STATUS_WRITE_ERROR = 2;
        public const int STATUS_PRIVILEGE_ERROR = 3;
        public const int STATUS_UNKNOWN = 4;
        public const int STATUS_AD_ERROR = 5;
        public const int STATUS_PC_ERROR = 6;

        /* private data */
        private static readonly long[] MAX_INT_DATA_VALUES = new long[] {byte.MaxValue, System.UInt16.MaxValue, 16777215, 4294967295L};
		/// <summary>
		/// Null only until a constructor or setter assigns it; the text getters pass this array
		/// straight to SupportClassAdv.ToCharArray, so a field built with no arguments has no text
		/// value until data is set.
		/// </summary>
		internal sbyte[] fieldData = null;			
		private bool m_fDirty = false;
        internal int status;

	    private void  InitBlock()
	    {
	        status = STATUS_OK;
	    }

	    /// <summary> Get or set read-only data for tag operations.
		/// 
		/// The <c>Data</c> property is read-only for WriteEPC operations, however
		/// the setting of this property has no effect for this operation.
		/// Use the <c>DataString</c> or <c>DataInt</c> properties to set the
		/// desired EPC value.
		/// </summary> 
		/// <fqown>Intermec.TagProtocol.RFID.TagField#Data</fqown> 
		public virtual sbyte[] Data
		{
			get 
			{
				return fieldData;
			}
			set 
			{
				fieldData = value;
				// Any assignment marks the field dirty, even when the new array holds the same
				// bytes as the old one.
				m_fDirty = true;
			}
			
		}
		
		/// <summary> Get or set data as a String for Tag operations. 
		/// 
		/// The <c>DataString</c> property is read-only for WriteEPC operations,
		/// however the setting of this property has no effect for this operation.
		/// Use the <c>DataString</c> or <c>DataInt</c> properties to set the
		/// desired EPC value.
		/// </summary> 
		/// <fqown>Intermec.TagProtocol.RFID.TagField#DataString</fqown> 
		/// <returns> The field data value as a String 
		/// </returns> 
		public virtual System.String DataString
		{
			get 
			{
				return new System.String(SupportClassAdv.ToCharArray(fieldData));
			}
			set 
			{
				// Goes through the Data setter, so setting text also marks the field dirty.
				Data = SupportClassAdv.ToSByteArray(value);
			}

		}

		/// <summary> Get data as an int value.
		/// 
		/// The value is parsed from the data string, either as a decimal
		/// number or, when prefixed with 'H', as a hex number.
		/// The <c>DataInt</c> property returns a long value.
		/// </summary> 
		/// <returns> The field data value as a long value. 
		/// </returns> 
		public virtual long DataInt
		{
			get
			{
				var sValue = DataString;
				// A leading 'H' marks hex text, the form SetDataHex writes; for example "H00FF"
				// gives 255.
				if (sValue.StartsWith("H"))
				{
					// Hex text is parsed as an unsigned 32-bit value, so 4-byte passwords keep
					// their unsigned value; DataLong parses the same text as 64-bit.
					return Convert.ToUInt32(sValue.Substring(1), 16);
				}
            	else
            	{
                			// Any text that is not 'H'-prefixed is read as decimal, so text with
                			// no digits throws from long.Parse.
                			return long.Parse(sValue);			
            	}
			}
		}

		/// <summary> Get data as a long value.
		/// 
		/// The value is parsed from the data string, either as a decimal
		/// number or, when prefixed with 'H', as a hex number.
		/// The <c>DataLong</c> property returns a long value.
		/// </summary> 
		/// <returns> The field data value as a long value. 
		/// </returns> 
		public virtual long DataLong
		{
			get
			{
                var sValue = DataString;
				if (sValue.StartsWith("H"))
				{
					return Convert.ToInt64(sValue.Substring(1), 16);
				}
            	else
            	{
                			return long.Parse(sValue);
            	}
			}
		}

        /// <summary> Get the encoded tag field status value.
        /// </summary>
		/// <fqown>Intermec.TagProtocol.RFID.Tag#Status</fqown> 
		/// <seealso cref="TagField.STATUS_OK"/> 
		/// <seealso cref="TagField.STATUS_READ_ERROR"/> 
		/// <seealso cref="TagField.STATUS_WRITE_ERROR"/> 
		/// <seealso cref="TagField.STATUS_PRIVILEGE_ERROR"/> 
		/// <seealso cref="TagField.STATUS_UNKNOWN"/> 
		/// <seealso cref="TagField.STATUS_AD_ERROR"/> 
		/// <seealso cref="TagField.STATUS_PC_ERROR"/> 
		public virtual int Status
		{
			get
			{
				return status;
			}
		}
		

		/// <summary>
		/// True if this field has been created or modified since the last insert,
		/// replace or update was performed.  False if the the field is exactly as
		/// occurred as the last tag operation. 
		/// </summary>
        public virtual bool Dirty
		{
			get
			{
				return m_fDirty;
			}
		}
		
		/* package access only constructor  */
        internal TagField(sbyte[] aFieldData, bool fDummyArg)
		{
			InitBlock();
			fieldData = aFieldData;
			// The unused bool only tells this overload apart from the public one; fields built
			// here are not dirty, while the public byte-array constructor marks them dirty.
			m_fDirty = false;
		}
		
		/// <summary>
		/// Sets the encoded tag field status value.  
		/// </summary> 
        internal virtual int SetStatus
        {
            set
            {
                status = value;
            }

        }

		/// <summary> Sets whether the tag field has been modified.
		/// The field is set dirty when modified so an update operation
		/// knows that it wrote the tag field.
		/// </summary> 
        internal virtual bool SetDirty
        {
            set
            {
                m_fDirty = value;
            }

        }

		
		/// <summary> Create a TagField object using a binary data value.
		/// 
		/// This form of the constructor can be used to initialize data field
		/// values for Write operations.  The aFieldData argument may be
		/// null for some optional TagProtocol fields; otherwise this is the
		/// data used for the field.
		/// </summary> 
		/// <param name="aFieldData">binary data array 
		/// </param> 
		/// <fqown>Intermec.TagProtocol.RFID.TagField#TagField(sbyte[])</fqown> 
		public TagField(sbyte[] aFieldData)
		{
			InitBlock();
			fieldData = aFieldData;
			m_fDirty = true;
		}
		
		/// <summary> Create a TagField object using a String value.
		/// 
		/// This form of the constructor can be used to initialize data field
		/// values for Write operations.
		/// </summary> 
		/// <param name="sData">data value as a String 
		/// </param> 
		/// <fqown>Intermec.TagProtocol.RFID.TagField#TagField(String)</fqown> 
		public TagField(System.String sData)
		{
			InitBlock();
			// The DataString setter marks the field dirty, so a field built from text is dirty
			// from the start.
			DataString = sData;
		}
		
		/// <summary> Create a TagField object using a data field value of a specified
		/// length and fill pad character.
		/// 
		/// This form of the constructor provides
		/// support for initializing variable-length data fields (such as the
		/// data to be written).  If the supplied String is smaller than the
		/// specified data field length, then the remaining bytes are pad-filled.
		/// Otherwise, the Data field length will be the same length as the
		/// String.
		/// </summary> 
		/// <param name="asData">the data value as a String.
		/// </param> 
		/// <param name="aPadChar">the pad-fill character (-127..127)
		/// </param> 
		/// <param name="aDataLen">the length of the data field in bytes.
		/// </param> 
		/// <throws>  BRIParserException when the specified Data length is less than the Data length) </throws> 
		/// <fqown>Intermec.TagProtocol.RFID.TagField#TagField(String,sbyte,int)</fqown> 
		public TagField(System.String asData, sbyte aPadChar, int aDataLen)
		{
			InitBlock();
			SetDataString(asData, aPadChar, aDataLen);
		}
		

		/// <summary> Create a TagField object using a data field value of a specified
		/// length and fill pad character.
		/// 
		/// This form of the constructor provides
		/// support for initializing variable-length data fields (such as the
		/// data to be written).  If the supplied String is smaller than the
		/// specified data field length, then the remaining bytes are pad-filled.
		/// Otherwise, the Data field length will be the same length as the
		/// String.
		/// </summary> 
		/// <param name="asData">the data value as a String.
		/// </param> 
		/// <param name="asPadChar">the pad-fill character (-127..127)
		/// </param> 
		/// <param name="aDataLen">the length of the data field in bytes.
		/// </param> 
		/// <throws>  BRIParserException when the specified Data length is less than the Data length) </throws> 
		/// <fqown>Intermec.TagProtocol.RFID.TagField#TagField(String,String,int)</fqown> 
		public TagField(System.String asData, System.String asPadChar, int aDataLen)
		{
			InitBlock();
			SetDataString(asData, asPadChar, aDataLen);
		}
		
		/// <summary> Create a TagField object using no constructor arguments.
		/// 
		/// Use this form when
		/// constructing a TagField for a read-base form operation.
		/// The <c>Dirty</c> flag is initialized to false.
		/// </summary> 
		/// <fqown>Intermec.TagProtocol.RFID.TagField#TagField()</fqown> 
		public TagField()
		{
			InitBlock();
			// A field built with no data stays clean, so a collection of these fields is not dirty
			// until one of them is assigned a value.
			m_fDirty = false;
		}
		
		/// <summary> Set the DataString for a variable-length Tag Field.
		/// 
		/// This method is used to set a desired data value for an instance of a
		/// variable-length Tag Field, such as the EPC ID.  If supplied
		/// string is smaller than the specified data length the remaining bytes of
		/// the data are pad-filled.  Otherwise, the data field length will be the
		/// same length as the string.
		/// </summary> 
		/// <param name="asData">the data value as a String.
		/// </param> 
		/// <param name="aPadChar">the pad-fill character (-127..127)
		/// </param> 
		/// <param name="aDataLen">the length of the data field in bytes.
		/// </param> 
		/// <throws>  BRIParserException when the specified Data length is less than the Data length) </throws> 
		/// <fqown>Intermec.TagProtocol.RFID.TagField#SetDataString(String,sbyte,int)</fqown> 
		public virtual void  SetDataString(System.String asData, sbyte aPadChar, int aDataLen)
		{
			int nLen = asData.Length;
			// aa is the number of pad bytes needed; for example "AB" with length 5 gives 3 pad
			// bytes and the data "AB" followed by three pad characters.
			int aa = aDataLen - nLen;

			if (aa > 0)
			{
				Data = new sbyte[aDataLen];
				var pTemp = SupportClassAdv.ToSByteArray(asData);
                // Only nLen bytes are copied, assuming the string converts to one byte per
                // character.
                Array.Copy(pTemp, 0, fieldData, 0, nLen);
				for (int ctr = 0; ctr < aa; ctr++)
					fieldData[nLen + ctr] = aPadChar;
			}
			else
			{
				// The string is at least aDataLen long here, so this throws only when it is
				// longer; an exact fit is stored with no padding.
				if (aDataLen < asData.Length)
				{
                    throw new BRIParserException("SetDataString: The string argument exceeds the specified length", -1);
				}
				Data = SupportClassAdv.ToSByteArray(asData);
			}
		}
		
		/// <summary> Set the DataString for a variable-length Tag Field.
		/// 
		/// This method is used to set a desired data value for an instance of a
		/// variable-length Tag Field, such as the EPC ID.  If supplied
		/// string is smaller than the specified data length the remaining bytes of
		/// the data are pad-filled.  Otherwise, the data field length will be the
		/// same length as the string.
		/// </summary> 
		/// <param name="asData">the data value as a String.
		/// </param> 
		/// <param name="asPadChar">the pad-fill character (-127..127)
		/// </param> 
		/// <param name="aDataLen">the length of the data field in bytes.
		/// </param> 
		/// <throws>  BRIParserException when the specified Data length is less than the Data length) </throws> 
		/// <fqown>Intermec.TagProtocol.RFID.TagField#SetDataString(String,String,int)</fqown> 
		public virtual void  SetDataString(System.String asData, System.String asPadChar, int aDataLen)
		{
			// The pad falls back to a space when the pad string is null or empty; otherwise only
			// its first character is used, as ASCII.
			sbyte pad = (sbyte) ' ';
			if (asPadChar != null)
				if (asPadChar.Length > 0)
					pad = (sbyte) System.Text.Encoding.ASCII.GetBytes(asPadChar)[0];
			
			SetDataString(asData, pad, aDataLen);
		}
		
		/// <summary> Set the numeric data value of this field as a hex value.
		/// 
		/// This method is used to
		/// set a desired hex value for an instance of a fixed-length Tag Field.
		/// Used for fields like EPC ID, Access Password, Kill Password for Tag
		/// write operations.
		/// </summary> 
		/// <param name="newData">the data value.
		/// </param> 
		/// <param name="aDataLen">the length of the data field in bytes.
		/// </param> 
		/// <returns> boolean value (true on success).  Boolean.FALSE can occur 
		/// if the integer Argument is out-of-bounds/negative or if the field is of 
		/// variable length.
		/// </returns> 
		/// <fqown>Intermec.TagProtocol.RFID.TagField#SetDataHex(long,int)</fqown> 
		public virtual bool SetDataHex(long newData, int aDataLen)
		{
			// Two hex digits per byte; the stored text is one longer because of the leading 'H'.
			var nHexLen = aDataLen * 2;
			var pHex = SupportClassAdv.ToSByteArray(Convert.ToString(newData, 16));
			int nPad = nHexLen - pHex.Length;
			bool fReturn = true;
			
			//  no negative ints in the tag
			if ((newData < 0) || (aDataLen <= 0))
				return false;
			
			// For example, value 255 with length 2 gives hex "ff" and a pad of 2, stored as
			// "H00ff".
			if (nPad > 0)
			{
				Data = new sbyte[nHexLen+1];
				fieldData[0] = (sbyte) 'H';
				for (int ctr = 1; ctr <= nPad; ctr++)
					fieldData[ctr] = (sbyte) '0';
				
                Array.Copy(pHex, 0, fieldData, nPad + 1, pHex.Length);
			}
			else if (nPad == 0)
			{
				Data = new sbyte[nHexLen+1];
				fieldData[0] = (sbyte) 'H';
                Array.Copy(pHex, 0, fieldData, 1, pHex.Length);
			}
			else
			{
				// A value needing more hex digits than the field holds is rejected, and the
				// existing data is left unchanged.
				fReturn = false;
			}
            return fReturn;
		}
		
		/// <summary> Set the Data value of this field as an int value.
		/// 
		/// This method is used to set a desired data value for an instance of a
		/// fixed-length Tag Field, such as the Access Password, Kill
		/// Password, etc.
		/// </summary> 
		/// <param name="newData">the integer value.
		/// </param> 
		/// <param name="aDataLen">the length of the data field in bytes.
		/// </param> 
		/// <returns> boolean value (true on success).  Boolean.FALSE can occur 
		/// if the integer Argument is out-of-bounds or if the field is of
		/// variable length.
		/// </returns> 
		/// <fqown>Intermec.TagProtocol.RFID.TagField#SetDataInt(int,int)</fqown> 
		public virtual bool SetDataInt(long newData, int aDataLen)
		{
			bool fReturn = true;
			
			// Only lengths of 1 to 4 bytes have a range in MAX_INT_DATA_VALUES; any other length
			// is rejected.
			if (aDataLen <= 0 || aDataLen > MAX_INT_DATA_VALUES.Length)
				return false;
			
			if ((newData < 0) || (newData > MAX_INT_DATA_VALUES[aDataLen - 1]))
			{
				fReturn = false;
			}
			else
			{
				// The value is stored as decimal text with no padding, so DataInt parses it back
				// as decimal; for example 1234 in a 2-byte field is stored as "1234".
				System.String sInt = Convert.ToString(newData);
				Data = SupportClassAdv.ToSByteArray(sInt);
			}
            return fReturn;
		}
		
		override public System.String ToString()
		{
			// Same text as DataString.
			return new System.String(SupportClassAdv.ToCharArray(fieldData));
		}
	}
}
