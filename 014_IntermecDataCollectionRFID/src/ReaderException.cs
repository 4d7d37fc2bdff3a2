/*
 * Wraps a native XML reader library so that one Tag element of an XML document can be read into
 * managed Tag and Field objects, and defines ReaderException, which carries a numeric result code
 * alongside its message. All reading goes through a single native handle that carries a cursor.
 * Tag's constructor moves that cursor to the Tag element and steps inside it twice: once to count
 * its Field children and once to build them. Each Field constructor advances the cursor to the
 * next Field and copies that element's attributes and text. Edits made through Field.Data set a
 * changed flag on both the Field and its parent Tag, so callers can tell which tags hold modified
 * data.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Intermec.DataCollection.RFID {

/// <summary>
/// Exception that carries an integer result code next to the message passed to
/// ApplicationException.
/// </summary>
public class ReaderException : ApplicationException
    {
       /// <summary>
       /// Public field holding the code given to the constructor; it is a separate member from the
       /// HResult property inherited from Exception, which this constructor does not set.
       /// </summary>
       public int hResult;

       public ReaderException(int hResult, String Message) : base(Message)
       {
          this.hResult = hResult;          
       }
    }

    /// <summary>
    /// P/Invoke declarations for the native reader: every call except XMLreader_OpenDoc takes the
    /// handle that OpenDoc writes back through its ref parameter, and strings are marshalled as
    /// UTF-16 because of CharSet.Unicode.
    /// </summary>
    class XML_Api
    {
        [DllImport("ITCRFID.DLL", CharSet = CharSet.Unicode)]
        internal static extern void XMLreader_OpenDoc(ref IntPtr comHandle, string xmldocument);
        [DllImport("ITCRFID.DLL", CharSet = CharSet.Unicode)]
        internal static extern void XMLreader_CloseDoc(IntPtr comHandle);
        [DllImport("ITCRFID.DLL", CharSet = CharSet.Unicode)]
        internal static extern int XMLreader_GetElement(IntPtr comHandle);
        [DllImport("ITCRFID.DLL", CharSet = CharSet.Unicode)]
        internal static extern void XMLreader_GetAttribute(IntPtr comHandle, string Attribute, StringBuilder data, int maxlen);
        [DllImport("ITCRFID.DLL", CharSet = CharSet.Unicode)]
        internal static extern bool XMLreader_FindChildElement(IntPtr comHandle, string Element);
        [DllImport("ITCRFID.DLL", CharSet = CharSet.Unicode)]
        internal static extern bool XMLreader_GetChildAttribute(IntPtr comHandle, string Attribute, StringBuilder data, int maxlen);
        [DllImport("ITCRFID.DLL", CharSet = CharSet.Unicode)]
        internal static extern void XMLreader_Push(IntPtr comHandle);
        [DllImport("ITCRFID.DLL", CharSet = CharSet.Unicode)]
        internal static extern void XMLreader_Pop(IntPtr comHandle);
        [DllImport("ITCRFID.DLL", CharSet = CharSet.Unicode)]
        internal static extern void XMLreader_Rewind(IntPtr comHandle);
        [DllImport("ITCRFID.DLL", CharSet = CharSet.Unicode)]
        internal static extern bool XMLreader_FindTag(IntPtr comHandle, string TAGID);
        [DllImport("ITCRFID.DLL", CharSet = CharSet.Unicode)]
        internal static extern void XMLreader_StepIntoElement(IntPtr comHandle);
        [DllImport("ITCRFID.DLL", CharSet = CharSet.Unicode)]
        internal static extern void XMLreader_StepOutOfElement(IntPtr comHandle);
        [DllImport("ITCRFID.DLL", CharSet = CharSet.Unicode)]
        internal static extern void XMLreader_GetChildData(IntPtr comHandle, StringBuilder data, int maxlen);
        [DllImport("ITCRFID.DLL", CharSet = CharSet.Unicode)]
        internal static extern void XMLreader_WriteXMLHeader(IntPtr comHandle);
        [DllImport("ITCRFID.DLL", CharSet = CharSet.Unicode)]
        internal static extern void XMLreader_WriteXMLAddTag(IntPtr comHandle, string TAGID);
        [DllImport("ITCRFID.DLL", CharSet = CharSet.Unicode)]
        internal static extern void XMLreader_WriteXMLAddSWTTFieldInfo(IntPtr comHandle, int SwttEntryNr, string Data);
        [DllImport("ITCRFID.DLL", CharSet = CharSet.Unicode)]
        internal static extern void XMLreader_WriteXMLAddMEMFieldInfo(IntPtr comHandle, int Start, int Len, int Type, string Data);
        [DllImport("ITCRFID.DLL", CharSet = CharSet.Unicode)]
        internal static extern int GetCurrentDocLen(IntPtr comHandle);
        [DllImport("ITCRFID.DLL", CharSet = CharSet.Unicode)]
        internal static extern int GetCurrentDoc(IntPtr comHandle, StringBuilder data, int maxlen);
    }

    /// <summary>
    /// One Field element of a Tag, read once at construction; only Data can be changed afterwards,
    /// and a change is recorded in both this Field and its ParentTag.
    /// </summary>
    public sealed class Field 
    {
        /// <summary>
        /// Used both as the initial capacity of the read buffer and as the maxlen passed to the
        /// native calls that fill it.
        /// </summary>
        internal const int MAX_DATA = 128;

        /// <summary>
        /// Unknown is 0 and the others take the character codes of their letters, so String is 115,
        /// Hex is 104 and Int is 105; the constructor maps several spellings onto each.
        /// </summary>
        public enum DataTypes
        {
            Unknown,
            String = 's',
            Hex = 'h',
            Int = 'i'
        }

        /// <summary>
        /// Set from the Type attribute; a missing attribute, or any value other than swtt or mem in
        /// any letter case, leaves Unknown.
        /// </summary>
        public enum FieldTypes 
        {
            Unknown,
            SWTT,
            Mem
        }

        internal Boolean _FieldDataChanged = false;  //True if data has been changed
        /// <summary>
        /// Set by the constructor and used by the Data setter to mark the owning Tag as changed.
        /// </summary>
        internal Tag ParentTag;
        internal FieldTypes _FieldType;       
        /// <summary>
        /// Parsed only when the field type is SWTT; otherwise it stays 0.
        /// </summary>
        internal int _SWTTEntyNr;
        internal string _Name;
        internal int _Start;
        internal int _Len;
        internal DataTypes _Type;
        internal String _Data;

        public Boolean FieldDataChanged { get { return _FieldDataChanged; } }
        public FieldTypes FieldType { get { return _FieldType; } }
        public int SWTTEntyNr { get { return _SWTTEntyNr; } }
        public string Name { get { return _Name; } }
        public int Start { get { return _Start; } }
        public int Len { get { return _Len; } }
        public DataTypes DataType  { get { return _Type; }}
        /// <summary>
        /// Assigning a value equal to the current one (strings compare by content) changes nothing;
        /// a different value updates _Data and sets the changed flag here and on ParentTag, and the
        /// setter never clears either flag, even when the original text is assigned back.
        /// </summary>
        public string Data 
        { 
            get { return _Data; }
            set { if (value != _Data) 
                     {_Data = value; _FieldDataChanged = true; ParentTag._TagFieldDataChanged = true;} }
        }

        /// <summary>
        /// Reads the Field at the native cursor: it first advances to the next Field child, then
        /// fills every member from that element's attributes and text, with all reads sharing one
        /// buffer; numeric attributes go through int.Parse, so a non-numeric EntryNr, DataStart or
        /// DataLen throws FormatException out of the constructor.
        /// </summary>
        internal Field(IntPtr _comHandle, Tag ParentTag)
        {
            StringBuilder buffer = new StringBuilder(MAX_DATA);
            this.ParentTag = ParentTag;

            // The found/not-found result is ignored; the Tag constructor calls this only as many
            // times as it counted Field elements.
            XML_Api.XMLreader_FindChildElement(_comHandle, "Field");
            //FieldType
            _FieldType = FieldTypes.Unknown;
            if (XML_Api.XMLreader_GetChildAttribute(_comHandle, "Type", buffer, MAX_DATA))
            {
                if (buffer.ToString().ToLower() == "swtt")
                {
                    _FieldType = FieldTypes.SWTT;
                }
                else if (buffer.ToString().ToLower() == "mem")
                {
                    _FieldType = FieldTypes.Mem;
                }
            }
            if (_FieldType == FieldTypes.SWTT)
            {
                // Empty values are skipped so int.Parse is never given an empty string, and
                // _SWTTEntyNr then stays 0.
                if (XML_Api.XMLreader_GetChildAttribute(_comHandle, "EntryNr", buffer, MAX_DATA) && buffer.Length > 0) _SWTTEntyNr = int.Parse(buffer.ToString());
            }
            //Name
            if (XML_Api.XMLreader_GetChildAttribute(_comHandle, "Name", buffer, MAX_DATA)) { _Name = buffer.ToString(); }
            //DataType
            _Type = DataTypes.Unknown;
            // Matching is case-insensitive, so for example "Integer", "INT" and "i" all give
            // DataTypes.Int; an unrecognised spelling leaves Unknown.
            if (XML_Api.XMLreader_GetChildAttribute(_comHandle, "DataType", buffer, MAX_DATA))
            {
                if (buffer.ToString().ToLower() == "int" || buffer.ToString().ToLower() == "integer" 
                    || buffer.ToString().ToLower() == "i") {_Type = DataTypes.Int;}
                else if (buffer.ToString().ToLower() == "hex" || buffer.ToString().ToLower() == "hexadecimal" 
                    || buffer.ToString().ToLower() == "h"){_Type = DataTypes.Hex;}
                else if (buffer.ToString().ToLower() == "string" || buffer.ToString().ToLower() == "str" 
                    || buffer.ToString().ToLower() == "s"){_Type = DataTypes.String;} 
            }
            //DataStart
            if (XML_Api.XMLreader_GetChildAttribute(_comHandle, "DataStart", buffer, MAX_DATA) && buffer.Length > 0) { _Start = int.Parse(buffer.ToString()); }
            //DataLen
            if (XML_Api.XMLreader_GetChildAttribute(_comHandle, "DataLen", buffer, MAX_DATA) && buffer.Length > 0) { _Len = int.Parse(buffer.ToString()); }
            // Data (ChildData)
            XML_Api.XMLreader_GetChildData(_comHandle, buffer, MAX_DATA);
            // Element text is trimmed of surrounding whitespace and an empty result is stored as
            // an empty string, so Data is never null after construction.
            if (buffer.Length > 0) { _Data = buffer.ToString().Trim();} else { _Data = ""; }
            // Loading writes _Data directly rather than through the Data setter, so construction
            // raises neither this flag nor the Tag's flag.
            _FieldDataChanged = false;
        } //End of Field::Field
    } //End of Field

    /// <summary>
    /// One Tag element and its Field children, read at construction; field edits are reported
    /// through TagFieldDataChanged.
    /// </summary>
    public class Tag 
    {
        internal const int MAX_DATA = 128;
        
        /// <summary>
        /// Public array in document order; its length always equals FieldCount after construction.
        /// </summary>
        public Field[] Fields;    
        /// <summary>
        /// Raised by Field.Data's setter when any child field's value changes.
        /// </summary>
        internal bool _TagFieldDataChanged = false;
        internal String _ID;
        internal string _SWTT;
        internal String _HWType;
        internal int _Antenna;
        /// <summary>
        /// Starts as the NrFields attribute but is replaced in the constructor by the counted
        /// number of Field elements.
        /// </summary>
        internal int _FieldCount;

        public bool TagFieldDataChanged { get { return _TagFieldDataChanged; } }

        public String ID { get { return _ID; } }
        public string SWTT { get { return _SWTT; } }
        public string HWType { get { return _HWType; } }
        public int Antenna { get { return _Antenna; } }
        public int FieldCount { get { return _FieldCount; } }

        /// <summary>
        /// Builds the Tag in two passes over its children, one counting the Field elements and the
        /// other constructing them, with a step into and out of the Tag element around each pass.
        /// </summary>
        internal Tag(IntPtr _comHandle)
        {
            StringBuilder buffer = new StringBuilder(MAX_DATA);

            // Tag 
            XML_Api.XMLreader_FindChildElement(_comHandle, "Tag");
            // ID, SWTT and HWTAGTYPE are copied as text; Antenna and NrFields are parsed only when
            // non-empty, so an empty value leaves 0 and a non-numeric one throws FormatException.
            XML_Api.XMLreader_GetChildAttribute(_comHandle, "ID", buffer, MAX_DATA);	_ID = buffer.ToString();
            XML_Api.XMLreader_GetChildAttribute(_comHandle, "SWTT", buffer, MAX_DATA);  _SWTT = buffer.ToString();            
            XML_Api.XMLreader_GetChildAttribute(_comHandle, "HWTAGTYPE", buffer, MAX_DATA);  _HWType = buffer.ToString();
            XML_Api.XMLreader_GetChildAttribute(_comHandle, "Antenna", buffer, MAX_DATA); if (buffer.Length > 0) _Antenna = int.Parse(buffer.ToString());
            XML_Api.XMLreader_GetChildAttribute(_comHandle, "NrFields", buffer, MAX_DATA); if (buffer.Length > 0) _FieldCount = int.Parse(buffer.ToString());
            // Moves the cursor inside the Tag element so that FindChildElement searches its
            // children.
            XML_Api.XMLreader_StepIntoElement(_comHandle);

            //Check The available Fields
            int FixFieldCount = 0;    
            // Each successful FindChildElement moves past one more Field child; the loop stops at
            // the first false, so FixFieldCount is the number of Field elements actually present.
            while (XML_Api.XMLreader_FindChildElement(_comHandle, "Field"))
            {            
                FixFieldCount++;
            }
            XML_Api.XMLreader_StepOutOfElement(_comHandle);

            //Check that the read out field count match with what is stated in the attribute.
            if (FixFieldCount != _FieldCount ) _FieldCount = FixFieldCount; 

            // The counted number wins over NrFields, so for example NrFields="3" with only two
            // Field elements gives an array of length 2, and the build loop never asks for a Field
            // that is not there.
            Fields = new Field[_FieldCount];
            
            // The counting loop has already moved the cursor past the last Field, so the cursor
            // steps out and back into the Tag before the Field constructors begin their searches.
            XML_Api.XMLreader_StepIntoElement(_comHandle);
            for (int i = 0; i < _FieldCount; i++)
            {
                // Each Field constructor advances the shared cursor to the next Field itself, so i
                // only indexes the array and the fields keep document order.
                Fields[i] = new Field (_comHandle, this);
            }
            // Returns the cursor to the Tag level, matching the step into the Tag above.
            XML_Api.XMLreader_StepOutOfElement(_comHandle);

        }// End of Tag::Tag
    } //End of Tag
} //End of Intermec.DataCollection.RFID
