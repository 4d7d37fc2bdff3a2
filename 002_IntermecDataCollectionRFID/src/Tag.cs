using System;

namespace Intermec.DataCollection.RFID
{
    /// <summary>The Tag object encapsulates all the data associated with a tag read or written, including
    /// the tag key and a collection of tag fields.   Tagkey is a read-only bytearray.  
    /// </summary>
    public class Tag
    {

        /// <summary>
        /// The set of TagFields associated with this Tag.
        /// </summary>
        public TagFields TagFields;

        /// <summary> Tagkey is the unique identifier of the tag. You can build the tag key from 8-bit
        /// bytes by appending all the bytes shown below in the tag reply from the module
        /// or the EVENT_TAG event:<p>
        ///
        /// Tag key = BYTE1 ... BYTE7<p></summary>
        private byte[] m_TagKey = null;
        public virtual byte[] TagKey
        {
            get
            {
                return m_TagKey;
            }
        }

        /// <summary> Returns the "version" of this Tag object.  The version is based on a few
        /// of its members which, when changes, indicate that it has been changed.
        /// </summary>
        public virtual bool Dirty
        {
            get
            {
                // Delegates to TagFields, so it needs TagFields to be non-null.
                return this.TagFields.Dirty;
            }
        }

        /// <summary> Determines if this tag object contains error information.
        /// </summary>
        /// <returns> A boolean indicating if this Tag instance has any error information.
        /// </returns>
        public bool IsError
        {
            get
            {
                bool IsError = false;

                try
                {
                    // No fields means no error.
                    if (TagFields != null && TagFields.FieldArray != null)
                    {
                        foreach(TagField field in TagFields.FieldArray) 
                        {
                            // Any field with a non-OK status marks the whole tag as an error.
                            if (field.Status != TagField.STATUS_OK)
                            {
                                IsError = true;
                                break;
                            }
                        }
                    }
                }
                catch
                {
                    // An exception during the scan is also reported as an error.
                    IsError = true;
                }

                return IsError;
            }
        }

        /// <summary> Creates a Tag with the specified tag key.
        ///
        ///</summary>
        public Tag(byte[] aTagKey)
        {
            // Keeps the caller's array reference. Later changes to that array show up in TagKey.
            m_TagKey = aTagKey;
            this.TagFields = new TagFields();
        }

        /// <summary>Creates a Tag with the specified tag key.
        /// </summary>
        /// <deprecated>
        /// </deprecated>
        [Obsolete("You shouldn't use this constructor anymore. Use Tag(byte[]) instead.")]
        public Tag(sbyte[] aTagKey)
        {
            m_TagKey = SupportClassAdv.ToByteArray(aTagKey);
            this.TagFields = new TagFields();
        }

        public override string ToString()
        {
            // Skips the first key byte and decodes the rest as ASCII. For example, a 4-byte key
            // gives 3 characters. A key of 0 or 1 bytes gives an empty string.
            if (m_TagKey != null)
            {
                byte[] CopyData = m_TagKey;
                if (m_TagKey.Length > 1)
                {
                    return System.Text.Encoding.ASCII.GetString(CopyData, 1, m_TagKey.Length - 1);
                }
                else
                {
                    return string.Empty;
                }
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
