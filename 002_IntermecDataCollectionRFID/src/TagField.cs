using System;

namespace Intermec.DataCollection.RFID
{
    /// <summary>Represents a tag field. A tag contains one more field.
    /// </summary>
    public class TagField
    {
        #region Public constants
        /// <summary>Indicates no field status error.
        /// </summary>
        public const int STATUS_OK = 0;
        /// <summary>Indicates tag field Read Error.
        /// </summary>
        public const int STATUS_READ_ERROR = 1;
        /// <summary>Indicates tag field Write Error.
        /// </summary>
        public const int STATUS_WRITE_ERROR = 2;
        /// <summary>Indicates tag field privilege error.
        /// </summary>
        public const int STATUS_PRIVILEGE_ERROR = 3;
        /// <summary>Indicates unknow status error.
        /// </summary>
        public const int STATUS_UNKNOWN = 4;
        /// <summary>Indicates tag field enter the error.
        /// </summary>
        public const int STATUS_AD_ERROR = 5;
        /// <summary>Indicates there is no response from the tag.
        /// </summary>
        public const int STATUS_PC_ERROR = 6;
        /// <summary>Indicates Tag doesn not enough memory to the current operation.
        /// </summary>
        public const int STATUS_MEMORY_ERROR = 7;
        /// <summary>Indicates doesn not enough power for the tag.
        /// </summary>
        public const int STATUS_POWER_ERROR = 8;
        #endregion

        internal byte[] fieldData;
        internal int status = STATUS_OK;

        /// <summary>Get or set data
        /// </summary>
        public virtual byte[] Data
        {
            get
            {
                return fieldData;
            }

            set
            {
                fieldData = value;
                // Every assignment marks the field as dirty, even when the value is unchanged.
                m_fDirty = true;
            }
        }

        /// <summary>Get or set data as a string
        /// </summary>
        public virtual string DataString
        {
            get
            {
                if (fieldData != null)
                    return new string(SupportClassAdv.ToCharArray(fieldData));
                // Null data reads as an empty string, not null.
                return string.Empty;
            }
            set
            {
                if (value != null)
                    Data = SupportClassAdv.ToByteArray(value);
                else
                    Data = null;
                }
        }

        /// <summary>Get data as an Int32
        /// </summary>
        public virtual long DataInt
        {
            get
            {
                string data = DataString;
                // A leading "H" marks hex. For example, "H1F" gives 31, and "25" gives 25. An
                // empty string throws FormatException.
                if (data.StartsWith("H"))
                {
                    return System.Convert.ToUInt32(data.Substring(1), 16);
                }
                else
                {
                    return System.Convert.ToInt64(data);
                }
            }

        }

        /// <summary>Get data as an Int64
        /// </summary>
        public virtual long DataLong
        {
            get
            {
                string data = DataString;
                if (data.StartsWith("H"))
                {
                    return System.Convert.ToInt64(data.Substring(1), 16);
                }
                else
                {
                    return System.Convert.ToInt64(data);
                }
            }
        }

        /// <summary>Get field status
        /// </summary>
        public virtual int Status
        {
            get
            {
                return this.status;
            }
        }

        /// <summary>Return the "dirty" state of the field object.
        /// </summary>
        private bool m_fDirty;
        public virtual bool Dirty 
        {
            get
            {
                return m_fDirty; 
            }
        } 

        /// <summary>
        /// The status is set only inside the library. A field starts as STATUS_OK.
        /// </summary>
        internal virtual int SetStatus
        {
            set
            {
                status = value;
            }
        }
        internal virtual bool SetDirty
        {
            set
            {
                m_fDirty = value;
            }
        }

        /// <summary>
        /// The flag only tells this overload apart from the public one. Data built here starts
        /// clean (not dirty), while the public constructors mark the data dirty.
        /// </summary>
        internal TagField(byte[] aFieldData, bool fDummyArg)
        { 
            
            fieldData = aFieldData;
            m_fDirty = false; 
        }

        /// <summary> Construct a tag field class.</summary>
        public TagField(byte[] aFieldData)
        {
            fieldData = aFieldData;
            m_fDirty = true;
        }

        /// <deprecated>
        /// </deprecated>
        [Obsolete("You shouldn't use this constructor anymore. Use TagField(byte[]) instead.")]
        public TagField(sbyte[] aFieldData)
        {
            fieldData = SupportClassAdv.ToByteArray(aFieldData);
            m_fDirty = true;
        }

        /// <summary> Construct a tag field from a string.  This is the preferred method
        /// for building a TagField from string data.
        /// Converts to ASCII bytes.  Does not pad the data.
        /// </summary>
        public TagField(System.String sData)
        {
            // Goes through the DataString setter, so the field is dirty. Null input leaves Data
            // null.
            this.DataString = sData;
        }

        /// <summary> Construct a tag field with a particular pad character.
        /// Note that the length of the data is always a input parameter.
        /// </summary>
        public TagField(System.String asData, byte aPadChar, System.Int32 aDataLen)
        {
            SetDataString(asData, aPadChar, aDataLen);
        }
        /// <deprecated>
        /// </deprecated>
        [Obsolete("You shouldn't use this constructor anymore. Use TagField(string, byte, int) instead.")]
        public TagField(System.String asData, sbyte aPadChar, System.Int32 aDataLen)
        {
            SetDataString(asData, (byte)aPadChar, aDataLen);
        }

        /// <summary> Construct a tag field with a particular pad character.
        /// Note that the length of the data is always a input parameter.
        /// </summary>
        public TagField(System.String asData, System.String asPadChar, System.Int32 aDataLen)
        {
            SetDataString(asData, asPadChar, aDataLen);
        }

        /// <summary> Default Constructor (no params). Needs to be there for our serialization</summary>
        public TagField()
        {
            m_fDirty = false;
        }

        /// <summary>
        /// The largest unsigned value for 1-4 bytes: 255, 65535, 16777215, 4294967295.
        /// </summary>
        static readonly long[] MAX_INT_DATA_VALUES = new long[]{
                                                                -1+(long)Math.Pow(2, 8), 
                                                                -1+(long)Math.Pow(2, 16), 
                                                                -1+(long)Math.Pow(2, 24), 
                                                                -1+(long)Math.Pow(2, 32)};

        /// <summary>Set tag field data with a string.
        /// If the length of the string is less than aDataLen characters long, the new string is
        /// padded with the character aPadChar.  The character is expressed as a ANSI value which
        /// represents the character.  For example the value 48 represents the character '0',
        /// while 32 represents the the space character.
        /// </summary>
        public virtual void SetDataString(System.String asData, byte aPadChar, System.Int32 aDataLen)
        {
            if (asData != null)
            {
                int datalen = asData.Length;
                // Padding goes after the data. For example, ("AB", (byte)'0', 5) gives "AB000".
                int nPadLen = aDataLen - datalen;
                if (nPadLen > 0)
                {
                    Data = new byte[aDataLen];
                    byte[] dataBytes = SupportClassAdv.ToByteArray(asData);
                    System.Array.Copy(dataBytes, 0, fieldData, 0, datalen);
                    for (int i = 0; i < nPadLen; i++)
                    {
                        fieldData[datalen + i] = aPadChar;
                    }
                }
                else
                {
                    // A string longer than aDataLen throws. A string of exactly aDataLen is stored
                    // unpadded.
                    if (aDataLen < asData.Length)
                    {
                        throw new BRIParserException("SetDataString: The string argument exceeds the specified length", -1);
                    }
                    else
                    {
                        Data = SupportClassAdv.ToByteArray(asData);
                    }
                }
            }
            else
            {
                // Null data with a positive length gives a field made entirely of the pad byte.
                // Otherwise Data becomes null.
                if (aDataLen > 0)
                {
                    Data = new byte[aDataLen];
                    for (int i = 0; i < aDataLen; i++)
                    {
                        fieldData[i] = aPadChar;
                    }
                }
                else
                {
                    Data = null;
                }
            }
        }

        /// <deprecated>
        /// </deprecated>
        [Obsolete("You shouldn't use this method anymore. Use SetDataString(string, byte, int) instead.")]
        public virtual void SetDataString(System.String asData, sbyte aPadChar, System.Int32 aDataLen)
        {
            SetDataString(asData, (byte)aPadChar, aDataLen);
        }

        /// <summary>Set tag field data with a string.
        /// If the length of the string is less than aDataLen characters long, the new string is
        /// padded with the character aPadChar.  The character is expressed as a string,
        /// e.g. SetDataString("X", "0", 20) sets the data field as followed:
        /// 0000000000000000000X.
        /// </summary>
        public virtual void SetDataString(System.String asData, System.String asPadChar, System.Int32 aDataLen)
        {
            // A null or empty pad string falls back to a space. Only the ASCII byte of the first
            // character is used.
            byte nPadChar = (byte)' ';
            if ((asPadChar != null) && (asPadChar.Length > 0))
            {
                nPadChar = System.Text.Encoding.ASCII.GetBytes(asPadChar)[0];
            }
            SetDataString(asData, nPadChar, aDataLen);
        }

        /// <summary>Set Data with a Hex value.  The data length paramter effects
        /// the way the value is encoded.  In general, the length value can
        /// represent 1, 2, 3 or 4 bytes of tag memory.  Therefore, data that can
        /// be most efficiently encoded in n byte should be encoded with
        /// length value = n.
        /// If the size of the value argument exceeds the tag
        /// field size determined by the length value, the corresponding
        /// tag field, if returned, will have status = STATUS_AD_ERROR.
        /// </summary>
        public virtual bool SetDataHex(long newData, System.Int32 aDataLen)
        {
            // Two hex digits per byte. For example, SetDataHex(0x1F, 2) gives "H001f": Convert
            // writes the lowercase "1f", nByteLen is 4, and diff is 2.
            int nByteLen = aDataLen * 2;
            byte[] dataBytes = SupportClassAdv.ToByteArray(System.Convert.ToString(newData, 16));
            int diff = nByteLen - dataBytes.Length;
            bool status = true;
            // A negative value or a length of zero or less returns false and leaves Data
            // unchanged.
            if (newData < 0 || aDataLen <= 0)
            {
                status = false;
            }
            else
            {
                if (diff > 0)
                {
                    Data = new byte[nByteLen + 1];
                    fieldData[0] = (byte)'H';
                    for (int i = 1; i <= diff; i++)
                    {
                        fieldData[i] = (byte)'0';
                    }
                    System.Array.Copy(dataBytes, 0, fieldData, diff + 1, dataBytes.Length);
                }
                else if (diff == 0)
                {
                    Data = new byte[nByteLen + 1];
                    fieldData[0] = (byte)'H';
                    System.Array.Copy(dataBytes, 0, fieldData, 1, dataBytes.Length);
                }
                else
                {
                    // A value with more hex digits than aDataLen allows returns false and leaves
                    // Data unchanged.
                    status = false;
                }
            }
            return status;
        }

        /// <summary>Set Data with an integer value.  The data length paramter effects
        /// the way the value is encoded.  In general, the length value can
        /// represent 1, 2, 3 or 4 bytes of tag memory.  Therefore, data that can
        /// be most efficiently encoded in n byte should be encoded with
        /// length value = n.
        /// If the size of the value argument exceeds the tag
        /// field size determined by the length value, the corresponding
        /// tag field, if returned, will have status = STATUS_AD_ERROR.
        /// </summary>
        public virtual bool SetDataInt(long newData, System.Int32 aDataLen)
        {
            bool status = true;
            // aDataLen must be 1-4 so it can index MAX_INT_DATA_VALUES.
            if (aDataLen <= 0 || aDataLen > MAX_INT_DATA_VALUES.Length)
            {
                status = false;
            }
            else
            {
                // For example, SetDataInt(300, 1) fails because 300 is above 255, while
                // SetDataInt(300, 2) succeeds.
                if (newData < 0 || newData > MAX_INT_DATA_VALUES[aDataLen - 1])
                {
                    status = false;
                }
                else
                {
                    // Stored as decimal text, so 300 becomes the three bytes "300", not binary.
                    System.String intString = System.Convert.ToString(newData);
                    Data = SupportClassAdv.ToByteArray(intString);
                }
            }
            return status;
        }

        /// <summary>Return data as a string. </summary>
        public override System.String ToString()
        {
            return DataString;
        }
    }
}
