namespace Intermec.DataCollection.RFID
{
    using System;

    /// <summary> Tag Tag Fields Object.
    /// 
    /// This object references the requested Tag Fields read from or written to
    /// the RFID tag.  <c>TagFields</c> is an array of <c>TagField</c> objects,
    /// along with properties and methods.  This object is also used to access Access Password data.
    /// </summary> 
    public class TagFields
    {

        // Member data
        private TagField[] m_FieldArray = null;

        /// <summary>
        /// Get the number of TagField objects in the array.
        /// </summary>
        /// <fqown>Intermec.TagProtocol.RFID.TagFields#Length</fqown>
        public virtual int ItemCount
        {
            get
            {
                // With no array set, the count is 0 rather than an error.
                if (m_FieldArray != null)
                    return m_FieldArray.Length;

                return 0;
            }
        }

        /// <summary>
        /// Gets or set the specified array of TagField objects. 
        /// </summary>
        /// <fqown>Intermec.TagProtocol.RFID.TagFields</fqown>
        public virtual TagField[] FieldArray
        {
            get
            {
                return m_FieldArray;
            }
            set
            {
                // The array is stored as given, so later changes made to it by the caller are
                // visible through this object.
                m_FieldArray = value;
            }
        }

        /// <summary>
        /// True if at least one field is dirty; false when there is no array. A null element in the
        /// array would throw here.
        /// </summary>
        internal virtual bool Dirty
        {
            get
            {
                bool z = false;
                if (m_FieldArray != null)
                {
                    // Stops at the first dirty field, since one is enough to make the collection
                    // dirty.
                    foreach (var aa in m_FieldArray)
                    {
                        if (aa.Dirty)
                        {
                            z = true;
                            break;
                        }
                    }
                }
                return z;
            }
        }
        /// <summary> Constructor. 
        /// </summary>
        /// <fqown>Intermec.TagProtocol.RFID.TagFields#TagFields()</fqown>
        public TagFields()
        {
            m_FieldArray = null;
        }

        /// <summary>
        /// Constructor. 
        /// </summary>
        /// <param name="aFieldArray">an array of TagField objects
        /// </param> 
        /// <fqown>Intermec.TagProtocol.RFID.TagFields#TagFields(TagField[])</fqown>
        public TagFields(TagField[] aFieldArray)
        {
            m_FieldArray = aFieldArray;
        }

        /// <summary> Get the specified tag field.
        /// 
        /// This method is used to access one of the 
        /// requested fields at the specified index position.  The array index values
        /// are in the same order as specified in the read/write operation.
        /// </summary> 
        /// <param name="aIndex">the array index position of the TagField
        /// </param> 
        /// <returns> the TagField object at the specified index, or null if
        /// there is no TagField at that index. 
        /// </returns> 
        /// <fqown>Intermec.TagProtocol.RFID.TagFields#GetField(int)</fqown> 
        public virtual TagField GetField(int aIndex)
        {
            TagField rtnField = null;
            if (m_FieldArray != null)
            {
                // An index out of range gives null instead of an exception, the same result as a
                // null element in the array.
                if (aIndex >= 0 && aIndex < m_FieldArray.Length)
                    rtnField = m_FieldArray[aIndex];
            }
            return rtnField;
        }

    }
}
