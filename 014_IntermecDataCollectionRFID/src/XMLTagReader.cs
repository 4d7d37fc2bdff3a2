namespace Intermec.DataCollection.RFID
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Runtime.InteropServices;

    /// <summary>
    /// XMLTagReader class
    /// </summary>
    public sealed class XMLTagReader
    {
        /// <summary>
        /// Buffer size in characters for attribute values read from the native XML reader.
        /// </summary>
        internal const int MAX_DATA               = 128;

        /// <summary>
        /// List of tags. Tags are communicated in the XML structure.
        /// </summary>
        public Tag[] Tags;

        /// <summary>
        /// EventType
        /// </summary>
        public enum EventTypes
        {
            /// <summary>
            /// NotFound. Unable to determine event type.
            /// </summary>
            NotFound                   = 0,

            /// <summary>
            /// Identify.
            /// </summary>
            Identify                   = 1,

            /// <summary>
            /// Read.
            /// </summary>
            Read                       = 2,
        }

        internal EventTypes      _EventType;

        /// <summary>
        /// EventType
        /// </summary>
        /// <seealso cref="EventTypes"/>
        public EventTypes EventType
        {
            get { return _EventType; }
        }

        internal string           _Reader;

        /// <summary>
        /// Reader
        /// </summary>
        public string Reader
        {
            get { return _Reader; }
        }

        internal int              _TagCount;

        /// <summary>
        /// TagCount
        /// </summary>
        public int TagCount
        {
            get { return _TagCount; }
        }


        #region Members

        IntPtr _comHandle = IntPtr.Zero;

        #endregion

        #region Constructors/Desctructor
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="XMLReadDoc">XML data to be read</param>
        public XMLTagReader(string XMLReadDoc)
        {
            XML_Api.XMLreader_OpenDoc(ref _comHandle, XMLReadDoc);

            // One buffer of MAX_DATA characters is reused for every attribute read; values longer
            // than this cannot be returned whole.
            StringBuilder Data = new StringBuilder(MAX_DATA);

            // First element has always been opened by reader.
            _EventType = (EventTypes)XML_Api.XMLreader_GetElement(_comHandle);

            // Get Reader
            XML_Api.XMLreader_GetAttribute(_comHandle, "Reader", Data, MAX_DATA);
            _Reader = Data.ToString();

            // Get TagCount, carefull, general TagCount is not always correct, hence,
            // in the following sections TagCount is overruled if differs with actual
            // found number of Tag elements!
            XML_Api.XMLreader_GetAttribute(_comHandle, "TagCount", Data, MAX_DATA);

            // Check TagCount.
            if (Data.Length > 0)
            {
                // Int32.Parse throws on a non-numeric attribute; when the attribute is empty
                // TagCount stays 0 until the counted value replaces it.
                _TagCount = Int32.Parse(Data.ToString());
            }

            // Check TagCount, it should be overruled when it is not correct! We
            // cannot trust the XML TagCount....

            // What is our actual tag count?
            int i = 0;
            // Counting moves the reader past every Tag child, so it must be rewound before the Tag
            // objects read their fields; without the rewind each Tag would start at the end of the
            // document.
            while (XML_Api.XMLreader_FindChildElement(_comHandle, "Tag"))
            {
                i++;
            }

            // The number of Tag elements actually found always wins over the TagCount attribute,
            // so Tags.Length and TagCount stay equal even when the attribute is missing or wrong.
            if (i != _TagCount)
            {
                _TagCount = i;
            }

            // Set Tags array
            Tags = new Tag[i];

            // Rewind reader for getting fields
            XML_Api.XMLreader_Rewind(_comHandle);

            // Get Fields while filling up Tags array
            for (i = 0; i < _TagCount; i++)
            {
                // Each Tag reads from the shared handle in document order, so tags must be built
                // one after another in this loop and in no other order.
                Tags[i] = new Tag(_comHandle);
            }

            // Next element is always closed by reader.
            XML_Api.XMLreader_CloseDoc(_comHandle);
        }

        #endregion

        /// <summary>
        /// Creates a delta XML string from read content while checking flags to determine
        /// if tags, fields or field values have been changed since last read. Only changed
        /// types will be added to the string.
        /// </summary>
        public string CreateDeltaXML()
        {
            IntPtr ComHandle = IntPtr.Zero;

            // Find any data that has changed?
            int j = 0;
            foreach (Tag RFIDTag in Tags)
            {
                if (RFIDTag.TagFieldDataChanged) j++;
            }

            // When no tag reports a change, no document is opened and an empty string is returned
            // instead of a header-only XML.
            if (j > 0)
            {
                XML_Api.XMLreader_OpenDoc(ref ComHandle, "");
                XML_Api.XMLreader_WriteXMLHeader(ComHandle);

                foreach (Tag RFID_Tag in Tags)
                {
                    if (RFID_Tag.TagFieldDataChanged)
                    {
                        // A tag element is written only for changed tags, and inside it only the
                        // changed fields, so unchanged data never reaches the delta.
                        XML_Api.XMLreader_WriteXMLAddTag(ComHandle, RFID_Tag.ID);

                        foreach (Field RFIDTag_Field in RFID_Tag.Fields)
                        {
                            if (RFIDTag_Field.FieldDataChanged)
                            {
                                // Only SWTT and Mem fields are written; a changed field of any
                                // other type is left out of the delta.
                                if (RFIDTag_Field.FieldType == Field.FieldTypes.SWTT)
                                {
                                    XML_Api.XMLreader_WriteXMLAddSWTTFieldInfo(ComHandle, RFIDTag_Field._SWTTEntyNr, RFIDTag_Field.Data);
                                }
                                else if (RFIDTag_Field.FieldType == Field.FieldTypes.Mem)
                                {
                                    XML_Api.XMLreader_WriteXMLAddMEMFieldInfo(ComHandle, RFIDTag_Field._Start, RFIDTag_Field._Len, (int)(RFIDTag_Field._Type), RFIDTag_Field.Data);
                                }
                            }
                        }

                    }
                }

                int len = XML_Api.GetCurrentDocLen(ComHandle);
                // The buffer holds len characters plus one for the terminator the native call
                // writes.
                StringBuilder XMLString = new StringBuilder(len + 1);
                XML_Api.GetCurrentDoc(ComHandle, XMLString, len);

                XML_Api.XMLreader_CloseDoc(ComHandle);
                return XMLString.ToString();
            }
            return "";
        }
    }
}
