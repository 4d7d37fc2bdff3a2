/*
 * Holds a tag's fields as an array that may be null, which callers such as Tag.Dirty and
 * Tag.IsError read through these members. ItemCount reports 0 for a null array. GetField returns
 * null for a null array or an out-of-range index instead of throwing.
 */
using System;

namespace Intermec.DataCollection.RFID
{
    /// <summary> Class containing Tag fields.</summary>
    public class TagFields
    {
        public virtual int ItemCount
        {
            get
            {
                return (m_FieldArray == null) ? 0 : m_FieldArray.Length;
            }
        }

        private TagField[] m_FieldArray = null;
        public virtual TagField[] FieldArray
        {
            get
            {
                return m_FieldArray;
            }
            set
            {
                // Stores the caller's array reference itself, so later edits to that array show
                // through here.
                m_FieldArray = value;
            }
        }

        /// <summary>No-parameter constructor
        /// </summary>
        public TagFields()
        {

        }

        public TagFields(TagField[] aFieldArray)
        {
            this.m_FieldArray = aFieldArray;
        }

        /// <summary> Return a field by index. This method is for .NET.</summary>
        public virtual TagField GetField(System.Int32 aIndex)
        {
            TagField retField = null;
            if ((m_FieldArray != null) && (aIndex >= 0) && (aIndex < m_FieldArray.Length))
            {
                retField = m_FieldArray[aIndex];
            }
            return retField;
        }

        internal virtual bool Dirty
        {
            get
            {
                bool fDirty = false;
                if (m_FieldArray != null)
                {
                    // True as soon as any one field is dirty; for example, fields [clean, dirty,
                    // clean] stop after the second; a null array gives false.
                    foreach (TagField field in m_FieldArray)
                    {
                        if (field.Dirty == true)
                        {
                            fDirty = true;
                            break;
                        }
                    }
                }
                return fDirty;
            }
        }
    }
    
}
