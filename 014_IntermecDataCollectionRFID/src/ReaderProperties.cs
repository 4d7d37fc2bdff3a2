using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Intermec.DataCollection.RFID
{
    /// <summary>
    /// Gives access to the readers attributes, almost all of them are represented as properties
    /// </summary>
    public sealed class ReaderProperties
    {
        /// <summary>
        /// Max length of attributeData
        /// </summary>
        internal const int G4_MAX_ATTRIBUTE_DATA = 128;
        /// <summary>
        /// baud rate enum with allowed baud rates
        /// </summary>
        public enum BaudRate
        {
            BR110 = 110,
            BR300 = 300,
            BR600 = 600,
            BR1200 = 1200,
            BR2400 = 2400,
            BR4800 = 4800,
            BR9600 = 9600,
            BR14400 = 14400,
            BR19200 = 19200,
            BR38400 = 38400,
            BR56000 = 56000,
            BR57600 = 57600,
            BR115200 = 115200,
            BR128000 = 128000,
            BR256000 = 256000
        }

        /// <summary>
        /// The native instance shared with the owning reader. Every attribute call goes to this
        /// handle.
        /// </summary>
        internal IntPtr _comHandle;
        /// <summary>
        /// Shared with the reader. Each getter and setter stores its native result here, so callers
        /// check hResult.message after an access.
        /// </summary>
        internal Hresult hResult;

        /// <summary>
        /// Private constructor invoked through the reader classes constructor only
        /// </summary>
        /// <param name="comHandle"></param>
        /// <param name="hrs"></param>
        internal ReaderProperties(IntPtr comHandle, Hresult hrs)
        {
            // Neither value is checked here. The owning reader supplies a live handle and its own
            // Hresult.
            _comHandle = comHandle;
            hResult = hrs;
        }

        /// <summary>
        /// Gets or sets the antennas
        /// </summary>
        public string Antennas
        {
            get
            {
                // Each getter follows the same pattern: fetch into a 128-character buffer, and
                // return the text only when the result is 0. Any other result returns an empty
                // string, and its code and message are left in hResult.
                StringBuilder attributeData = new StringBuilder(G4_MAX_ATTRIBUTE_DATA);
                hResult.hResult = ITCRFID_GetAttribute(_comHandle, "IT500_ANTENNAS", attributeData);
                if (hResult.hResult == 0)
                    return "" + attributeData;
                return "";
            }
            set
            {
                // Setters pass the value through as text without checking it. Only the native
                // result in hResult shows whether it was accepted.
                hResult.hResult = ITCRFID_SetAttribute(_comHandle, "IT500_ANTENNAS", value);
            }
        }

        /// <summary>
        /// Gets or sets antenna tries
        /// </summary>
        public string AntennaTries
        {
            get
            {
                StringBuilder attributeData = new StringBuilder(G4_MAX_ATTRIBUTE_DATA);
                hResult.hResult = ITCRFID_GetAttribute(_comHandle, "IT500_ANTENNA_TRIES", attributeData);
                if (hResult.hResult == 0)
                    return "" + attributeData;
                return "";
            }
            set
            {
                hResult.hResult = ITCRFID_SetAttribute(_comHandle, "IT500_ANTENNA_TRIES", value);
            }
        }
        
        /// <summary>
        /// Gets  auto id active info
        /// </summary>
        public string AutoIDactive
        {
            get
            {
                StringBuilder attributeData = new StringBuilder(G4_MAX_ATTRIBUTE_DATA);
                hResult.hResult = ITCRFID_GetAttribute(_comHandle, "IT500_AUTOID_ACTIVE", attributeData);
                if (hResult.hResult == 0)
                    return "" + attributeData;
                return "";
            }

        }

        /// <summary>
        /// Gets or sets auto id timeout info
        /// </summary>
        public string AutoIdTimeout
        {
            get
            {
                StringBuilder attributeData = new StringBuilder(G4_MAX_ATTRIBUTE_DATA);
                hResult.hResult = ITCRFID_GetAttribute(_comHandle, "IT500_AUTOID_TIMEOUT", attributeData);
                if (hResult.hResult == 0)
                    return "" + attributeData;
                return "";
            }
            set
            {
                hResult.hResult = ITCRFID_SetAttribute(_comHandle, "IT500_AUTOID_TIMEOUT", value);
            }
        }

        /// <summary>
        /// Gets or sets the reader's baudrate
        /// </summary>
        public BaudRate Baud
        {
            get
            {
                StringBuilder attributeData = new StringBuilder(G4_MAX_ATTRIBUTE_DATA);
                hResult.hResult = ITCRFID_GetAttribute(_comHandle, "IT500_ATTR_BAUD", attributeData);
                // The reader reports a plain decimal number, e.g. "9600", which is cast to
                // BaudRate. A number with no enum member still casts without error.
                if (hResult.hResult == 0)
                    return (BaudRate)int.Parse(attributeData.ToString());
                // A failed read returns 0, which has no BaudRate member. Callers check hResult to
                // tell it apart from a real value.
                return 0;
            }
            set
            {
                // Sent as the number the getter parses, e.g. BR9600 as "9600".
                hResult.hResult = ITCRFID_SetAttribute(_comHandle, "IT500_ATTR_BAUD", ((int)value).ToString());
            }
        }

        /// <summary>
        /// Gets the internal clock time
        /// </summary>
        public string ClockTime
        {
            get
            {
                StringBuilder attributeData = new StringBuilder(G4_MAX_ATTRIBUTE_DATA);
                hResult.hResult = ITCRFID_GetAttribute(_comHandle, "IT500_CLOCKTIME", attributeData);
                if (hResult.hResult == 0)
                    return "" + attributeData;
                return "";
            }
        }

        /// <summary>
        /// Gets time difference between clocktime and systemtime
        /// </summary>
        public string ClockTimeDiff
        {
            get
            {
                StringBuilder attributeData = new StringBuilder(G4_MAX_ATTRIBUTE_DATA);
                // This getter does not store its result in hResult, so hResult keeps the outcome
                // of the previous call.
                if (ITCRFID_GetAttribute(_comHandle, "IT500_CLOCKTIME_DIFF", attributeData) == 0)
                    return "" + attributeData;
                return "";
            }
        }

        /// <summary>
        /// Gets or sets the connection tries
        /// </summary>
        public string ConnectTries
        {
            get
            {
                StringBuilder attributeData = new StringBuilder(G4_MAX_ATTRIBUTE_DATA);
                hResult.hResult = ITCRFID_GetAttribute(_comHandle, "IT500_CONNECT_TRIES", attributeData);
                if (hResult.hResult == 0)
                    return "" + attributeData;
                return "";
            }
            set
            {
                hResult.hResult = ITCRFID_SetAttribute(_comHandle, "IT500_CONNECT_TRIES", value);
            }
        }

        /// <summary>
        /// Gets or sets debug filename
        /// </summary>
        public string DebugFilename
        {
            get
            {
                StringBuilder attributeData = new StringBuilder(G4_MAX_ATTRIBUTE_DATA);
                hResult.hResult = ITCRFID_GetAttribute(_comHandle, "IT500_DEBUG_FILE_NAME", attributeData);
                if (hResult.hResult == 0)
                    return "" + attributeData;
                return "";
            }
            set
            {
                hResult.hResult = ITCRFID_SetAttribute(_comHandle, "IT500_DEBUG_FILE_NAME", value);
            }
        }

        /// <summary>
        /// Gets or sets field strength value
        /// </summary>
        public string FieldStrength
        {
            get
            {
                StringBuilder attributeData = new StringBuilder(G4_MAX_ATTRIBUTE_DATA);
                hResult.hResult = ITCRFID_GetAttribute(_comHandle, "IT500_FIELD_STRENGTH", attributeData);
                if (hResult.hResult == 0)
                    return "" + attributeData;
                return "";
            }
            set
            {
                hResult.hResult = ITCRFID_SetAttribute(_comHandle, "IT500_FIELD_STRENGTH", value);
            }
        }

        /// <summary>
        /// Gets the statistics of the rfid-id operation
        /// </summary>
        public string GetIdStats
        {
            get
            {

                StringBuilder attributeData = new StringBuilder(G4_MAX_ATTRIBUTE_DATA);
                hResult.hResult = ITCRFID_GetAttribute(_comHandle, "IT500_GET_ID_STATS", attributeData);
                if (hResult.hResult == 0)
                    return "" + attributeData;
                return "";
            }
        }

        /// <summary>
        /// Gets the statistcs of the rfid-read operation
        /// </summary>
        public string GetReadStats
        {
            get
            {

                StringBuilder attributeData = new StringBuilder(G4_MAX_ATTRIBUTE_DATA);
                hResult.hResult = ITCRFID_GetAttribute(_comHandle, "IT500_GET_READ_STATS", attributeData);
                if (hResult.hResult == 0)
                    return "" + attributeData;
                return "";
            }
        }

        /// <summary>
        /// Gets or sets hardware type info
        /// </summary>
        public string HardwareTypeCheck
        {
            get
            {

                StringBuilder attributeData = new StringBuilder(G4_MAX_ATTRIBUTE_DATA);
                hResult.hResult = ITCRFID_GetAttribute(_comHandle, "IT500_HARDWARE_TYPE_CHECK", attributeData);
                if (hResult.hResult == 0)
                    return "" + attributeData;
                return "";
            }
            set
            {
                hResult.hResult = ITCRFID_SetAttribute(_comHandle, "IT500_HARDWARE_TYPE_CHECK", value);
            }
        }

        /// <summary>
        /// Gets or sets endaddress to read from a memory block in word offsets
        /// </summary>
        public int IdentifyReadEndAddr
        {
            get
            {

                StringBuilder attributeData = new StringBuilder(G4_MAX_ATTRIBUTE_DATA);
                hResult.hResult = ITCRFID_GetAttribute(_comHandle, "IT500_IDENTIFY_READ_END_ADDR", attributeData);
                if (hResult.hResult == 0)
                    return int.Parse("" + attributeData);
                // A failed read returns 0, which lies outside the settable range 17..105.
                return 0;
            }
            set
            {
                int buffer = value;
                // Only word offsets 17 to 105 inclusive are sent to the reader. Anything else is
                // never sent and records -3500 "Value out of range" in hResult, e.g. 16 or 106.
                if (buffer >= 17 && buffer <= 105)
                    hResult.hResult = ITCRFID_SetAttribute(_comHandle, "IT500_IDENTIFY_READ_END_ADDR", "" + buffer);
                else hResult.hResult = -3500; //ValueOutOfRange
            }
        }

        /// <summary>
        /// Gets or sets the number of times an attempt is made to query Tags and read them since the beginning of your
        /// call to read/id function. The value is expressed in decimal characters.
        /// </summary>
        public string IdentifyTries
        {
            get
            {

                StringBuilder attributeData = new StringBuilder(G4_MAX_ATTRIBUTE_DATA);
                hResult.hResult = ITCRFID_GetAttribute(_comHandle, "IT500_IDENTIFY_TRIES", attributeData);
                if (hResult.hResult == 0)
                    return "" + attributeData;
                return "";
            }
            set
            {
                hResult.hResult = ITCRFID_SetAttribute(_comHandle, "IT500_IDENTIFY_TRIES", value);
            }
        }

        /// <summary>
        /// Gets the max number of rfid tags in one read operation
        /// </summary>
        public string IdListSize
        {
            get
            {

                StringBuilder attributeData = new StringBuilder(G4_MAX_ATTRIBUTE_DATA);
                hResult.hResult = ITCRFID_GetAttribute(_comHandle, "IT500_ID_LIST_SIZE", attributeData);
                if (hResult.hResult == 0)
                    return "" + attributeData;
                return "";
            }

        }

        /// <summary>
        /// Gets or sets attempts made to initializing the reader
        /// </summary>
        public string InitializationTries
        {
            get
            {

                StringBuilder attributeData = new StringBuilder(G4_MAX_ATTRIBUTE_DATA);
                hResult.hResult = ITCRFID_GetAttribute(_comHandle, "IT500_INITIALIZATION_TRIES", attributeData);
                if (hResult.hResult == 0)
                    return "" + attributeData;
                return "";
            }
            set
            {
                hResult.hResult = ITCRFID_SetAttribute(_comHandle, "IT500_INITIALIZATION_TRIES", value);
            }
        }
        /// <summary>
        /// Sets internal debug level
        /// </summary>
        public string InterrDebug
        {
            set
            {
                hResult.hResult = ITCRFID_SetAttribute(_comHandle, "IT500_INTERR_DEBUG", value);
            }
        }
        /// <summary>
        /// Gets or sets the number of times an attempt is made to lock a Tag
        /// </summary>
        public string LockTries
        {
            get
            {

                StringBuilder attributeData = new StringBuilder(G4_MAX_ATTRIBUTE_DATA);
                hResult.hResult = ITCRFID_GetAttribute(_comHandle, "IT500_LOCK_TRIES", attributeData);
                if (hResult.hResult == 0)
                    return "" + attributeData;
                return "";
            }
            set
            {
                hResult.hResult = ITCRFID_SetAttribute(_comHandle, "IT500_LOCK_TRIES", value);
            }
        }
        /// <summary>
        /// Gets number of fields in SWTT String (ie only number of ',' in string + 1)
        /// </summary>
        public string MaxFields
        {
            get
            {

                StringBuilder attributeData = new StringBuilder(G4_MAX_ATTRIBUTE_DATA);
                hResult.hResult = ITCRFID_GetAttribute(_comHandle, "IT500_MAX_FIELDS", attributeData);
                if (hResult.hResult == 0)
                    return "" + attributeData;
                return "";
            }

        }
        /// <summary>
        /// Gets port name
        /// </summary>
        public string PortName
        {
            get
            {

                StringBuilder attributeData = new StringBuilder(G4_MAX_ATTRIBUTE_DATA);
                hResult.hResult = ITCRFID_GetAttribute(_comHandle, "IT500_PORT_NAME", attributeData);
                if (hResult.hResult == 0)
                    return "" + attributeData;
                return "";
            }
            set
            {
                hResult.hResult = ITCRFID_SetAttribute(_comHandle, "IT500_PORT_NAME", value);
            }
        }
        /// <summary>
        /// Gets port number
        /// </summary>
        public string PortNumber
        {
            get
            {

                StringBuilder attributeData = new StringBuilder(G4_MAX_ATTRIBUTE_DATA);
                hResult.hResult = ITCRFID_GetAttribute(_comHandle, "IT500_PORT_NUMBER", attributeData);
                if (hResult.hResult == 0)
                    return "" + attributeData;
                return "";
            }
            set
            {
                hResult.hResult = ITCRFID_SetAttribute(_comHandle, "IT500_PORT_NUMBER", value);
            }
        }
        /// <summary>
        /// Gets  port type (should always be "SERIAL")
        /// </summary>
        public string PortType
        {
            get
            {

                StringBuilder attributeData = new StringBuilder(G4_MAX_ATTRIBUTE_DATA);
                hResult.hResult = ITCRFID_GetAttribute(_comHandle, "IT500_PORT_TYPE", attributeData);
                if (hResult.hResult == 0)
                    return "" + attributeData;
                return "";
            }
            set
            {
                hResult.hResult = ITCRFID_SetAttribute(_comHandle, "IT500_PORT_TYPE", value);
            }
        }
        /// <summary>
        /// Sets reader debug, the value can be derived by adding various flags together:
        /// 1: data flow is logged to the debug file
        /// 2: writing data packets are routed through the diagnostic port DP instead of serial port COM1
        /// 4: receiving data packets are routed through the diagnostic port DP instead of serial port COM1
        /// 8: logging tag info to logrites.txt, once switched on it is possible to view all found tag id's in logrites.txt when switching debug off
        /// </summary>
        public int ReaderDebug
        {
            set
            {
                // The flags 1, 2, 4 and 8 add up to at most 15, e.g. 1 + 8 = 9 logs data flow and
                // tag info. Values outside 0..15 are not sent, and hResult is left unchanged.
                if (value >= 0 && value <= 15)
                    hResult.hResult = ITCRFID_SetAttribute(_comHandle, "IT500_READER_DEBUG", "" + value);
            }
        }
        /// <summary>
        /// Gets or sets the number of times an attempt is made to read a Tag after it has been identified and
        /// addressed.
        /// </summary>
        public string ReadTries
        {
            get
            {

                StringBuilder attributeData = new StringBuilder(G4_MAX_ATTRIBUTE_DATA);
                hResult.hResult = ITCRFID_GetAttribute(_comHandle, "IT500_READ_TRIES", attributeData);
                if (hResult.hResult == 0)
                    return "" + attributeData;
                return "";
            }
            set
            {
                hResult.hResult = ITCRFID_SetAttribute(_comHandle, "IT500_READ_TRIES", value);
            }
        }
        /// <summary>
        /// Gets or sets simulation error data
        /// </summary>
        public string SimErrors
        {
            get
            {

                StringBuilder attributeData = new StringBuilder(G4_MAX_ATTRIBUTE_DATA);
                hResult.hResult = ITCRFID_GetAttribute(_comHandle, "IT500_SIM_ERRORS", attributeData);
                if (hResult.hResult == 0)
                    return "" + attributeData;
                return "";
            }
            set
            {
                hResult.hResult = ITCRFID_SetAttribute(_comHandle, "IT500_SIM_ERRORS", value);
            }
        }
        /// <summary>
        /// Gets and sets simulation tag data
        /// </summary>
        public string SimTags
        {
            get
            {

                StringBuilder attributeData = new StringBuilder(G4_MAX_ATTRIBUTE_DATA);
                hResult.hResult = ITCRFID_GetAttribute(_comHandle, "IT500_SIM_TAGS", attributeData);
                if (hResult.hResult == 0)
                    return "" + attributeData;
                return "";
            }
            set
            {
                hResult.hResult = ITCRFID_SetAttribute(_comHandle, "IT500_SIM_TAGS", value);
            }
        }
        /// <summary>
        /// Sets wich antenna AB or C to use
        /// </summary>
        public string SwitchAntenna
        {
            set
            {
                // The value is passed through as given to pick antenna A, B or C.
                hResult.hResult = ITCRFID_SetAttribute(_comHandle, "IT500_SWITCH_ANTENNA", value);
            }
        }
        /// <summary>
        /// Gets the interpreted reader query command
        /// </summary>
        public string RadioQuery
        {
            get
            {

                StringBuilder attributeData = new StringBuilder(G4_MAX_ATTRIBUTE_DATA);
                hResult.hResult = ITCRFID_GetAttribute(_comHandle, "IT500_RADIO_QUERY", attributeData);
                if (hResult.hResult == 0)
                    return "" + attributeData;
                return "";
            }

        }
        /// <summary>
        /// Gets the max number of tags that is able to be located in one function call (read or id)
        /// </summary>
        public string TagListSize
        {
            get
            {

                StringBuilder attributeData = new StringBuilder(G4_MAX_ATTRIBUTE_DATA);
                hResult.hResult = ITCRFID_GetAttribute(_comHandle, "IT500_TAG_LIST_SIZE", attributeData);
                if (hResult.hResult == 0)
                    return "" + attributeData;
                return "";
            }

        }
        /// <summary>
        /// Gets or sets the reader timeouts
        /// </summary>
        public string Timeouts
        {
            get
            {

                StringBuilder attributeData = new StringBuilder(G4_MAX_ATTRIBUTE_DATA);
                hResult.hResult = ITCRFID_GetAttribute(_comHandle, "IT500_TIMEOUTS", attributeData);
                if (hResult.hResult == 0)
                    return "" + attributeData;
                return "";
            }
            set
            {
                hResult.hResult = ITCRFID_SetAttribute(_comHandle, "IT500_TIMEOUTS", value);
            }
        }
        /// <summary>
        /// Gets the Firmware version
        /// </summary>
        public string Version
        {
            get
            {

                StringBuilder attributeData = new StringBuilder(G4_MAX_ATTRIBUTE_DATA);
                hResult.hResult = ITCRFID_GetAttribute(_comHandle, "IT500_VERSION", attributeData);
                if (hResult.hResult == 0)
                    return "" + attributeData;
                return "";
            }
        }

        /// <summary>
        /// Gets or sets the number of write tries allowed
        /// </summary>
        public string WriteTries
        {
            get
            {

                StringBuilder attributeData = new StringBuilder(G4_MAX_ATTRIBUTE_DATA);
                hResult.hResult = ITCRFID_GetAttribute(_comHandle, "IT500_WRITE_TRIES", attributeData);
                if (hResult.hResult == 0)
                    return "" + attributeData;
                return "";
            }
            set
            {
                hResult.hResult = ITCRFID_SetAttribute(_comHandle, "IT500_WRITE_TRIES", value);
            }
        }
        /// <summary>
        /// Gets or sets filename for new swtt
        /// </summary>
        public string SWTTfilename
        {
            get
            {
                StringBuilder attributeData = new StringBuilder(G4_MAX_ATTRIBUTE_DATA);
                // Unlike the other attributes, this name has the RFID_ prefix instead of IT500_.
                hResult.hResult = ITCRFID_GetAttribute(_comHandle, "RFID_SWTT_FILE_NAME", attributeData);
                if (hResult.hResult == 0)
                    return "" + attributeData;
                return "";
            }
            set
            {
                hResult.hResult = ITCRFID_SetAttribute(_comHandle, "RFID_SWTT_FILE_NAME", value);
            }
        }
        
        /// <summary>
        /// Attribute names and data are marshalled as Unicode. A result of 0 means success, and
        /// negative codes are translated by Hresult.
        /// </summary>
        [DllImport("ITCRFID.DLL", CharSet = CharSet.Unicode)]
        static extern int ITCRFID_SetAttribute(
            IntPtr comHandle,  //Pointer to instance created by ITCRFID_InstanceCreate
            string Attribute,  //Zero-terminated ASCII string containing the attribute name.  
            string data       //Zero-terminated ASCII with attribute to set
        );

        /// <summary>
        /// The attribute text is written into data, and the caller's buffer capacity bounds it to
        /// G4_MAX_ATTRIBUTE_DATA characters.
        /// </summary>
        [DllImport("ITCRFID.DLL", CharSet = CharSet.Unicode)]
        static extern int ITCRFID_GetAttribute(
          IntPtr comHandle,  //Pointer to instance created by ITCRFID_InstanceCreate
          string Attribute,  //Zero-terminated ASCII string containing the attribute name.  
          StringBuilder data       //Where the value of the attribute will be
        );
       
    }
}
