/*
 * Turns a numeric result code from the native ITCRFID library into readable text that callers read
 * from the message field after setting hResult. Each assignment to hResult stores the code and
 * rewrites message at once, so callers must read message before assigning the next code. Codes of
 * -3000 and below are looked up in a fixed table of text, with a category prefix for most of them.
 * Other negative codes are resolved by asking the native library, through the stored instance
 * handle. Zero and positive codes count as success.
 */
using System;
using System.Linq;
using System.Text;

namespace Intermec.DataCollection.RFID
{
    /// <summary>
    /// Converts a com result from the unmanaged IT500 DLL into meaningful textes
    /// </summary>
    class Hresult
    {
        /// <summary>
        /// Last code assigned through hResult; it stays 0 until the first assignment.
        /// </summary>
        int _lasthResult;

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="comHandle"></param>
        public Hresult(IntPtr comHandle)
        {
            // Kept only so ITCRFID_GetErrorString can be given the reader instance when a code
            // above -3000 needs text from the library.
            _comHandle = comHandle;
            // Category prefixes joined to the table texts, so -3003 gives "XML document:
            // <WriteTags> element not found : Result -3003".
            xmldoc = "XML document: ";
            parser = "Parser: ";
            rfconfig = "RFConfig: ";
            readersub = "Reader: ";
            writing = "Write: ";
            trigger = "Trigger: ";
        }

        /// <summary>
        /// Accesible for the com result placed after hResult
        /// </summary>
        internal protected int hResult
        {
            // Returns the stored code unchanged; ReaderProperties compares it with 0 straight
            // after each assignment to decide between returning the attribute data and an empty or
            // zero value.
            get
            {
                return _lasthResult;
            }
            // The setter does all the resolving: negative codes choose a text below, and zero or
            // positive codes set message to "No error".
            set
            {
                // Stored first so the getter gives back exactly the code whose text is being
                // worked out.
                _lasthResult = value;
                bool rethrow = false;
                if (_lasthResult < 0)
                {
                    // The wrapper's own codes, -3000 and below, are resolved from this table
                    // without calling the native library.
                    if (_lasthResult <= -3000)
                    {
                        switch (_lasthResult)
                        {
                            // ToString("d") appends the code in decimal with its minus sign, so
                            // -3000 ends in "Result -3000".
                            case -3000: message = "XML file not found : Result " + _lasthResult.ToString("d"); break;
                            case -3001: message = "XML checkdoc Internal error : Result " + _lasthResult.ToString("d"); break;
                            case -3002: message = "Problem in XML file : Result " + _lasthResult.ToString("d"); break;
                            case -3003: message = xmldoc + "<WriteTags> element not found : Result " + _lasthResult.ToString("d"); break;
                            case -3004: message = xmldoc + "Invalid TAG 'ID' Length : Result " + _lasthResult.ToString("d"); break;
                            case -3005: message = xmldoc + "Invalid 'SWTT' Length : Result " + _lasthResult.ToString("d"); break;
                            case -3006: message = xmldoc + "Unknown TAG element : Result " + _lasthResult.ToString("d"); break;
                            case -3007: message = xmldoc + "Expected <SWTT> : Result " + _lasthResult.ToString("d"); break;
                            case -3008: message = xmldoc + "Expected attribute 'EntryNr' for Tag <SWTTField> : Result " + _lasthResult.ToString("d"); break;
                            case -3009: message = xmldoc + "Attribute 'EntryNr' for Tag <SWTTField> Out of Bounds: Result " + _lasthResult.ToString("d"); break;
                            case -3010: message = xmldoc + "Unknown 'Locked' value for Tag : Result " + _lasthResult.ToString("d"); break;
                            case -3011: message = xmldoc + "Invalid value for SWTT : Result " + _lasthResult.ToString("d"); break;
                            case -3012: message = xmldoc + "Invalid value for TAG ID : Result " + _lasthResult.ToString("d"); break;
                            case -3013: message = xmldoc + "Expected SWTT data : Result " + _lasthResult.ToString("d"); break;
                            case -3014: message = xmldoc + "Expected attribute 'MemStart' for Tag <MEMField> : Result " + _lasthResult.ToString("d"); break;
                            // Parser texts run from -3200 to -3208; for example, -3202 gives
                            // "Parser: Syntax error : Result -3202".
                            case -3200: message = parser + "Not enough memory for parser : Result " + _lasthResult.ToString("d"); break;
                            case -3201: message = parser + "Invalid command : Result " + _lasthResult.ToString("d"); break;
                            case -3202: message = parser + "Syntax error : Result " + _lasthResult.ToString("d"); break;
                            case -3203: message = parser + "Internal error : Result " + _lasthResult.ToString("d"); break;
                            case -3204: message = parser + "Parameter too long : Result " + _lasthResult.ToString("d"); break;
                            case -3205: message = parser + "TAGID invalid length : Result " + _lasthResult.ToString("d"); break;
                            case -3206: message = parser + "SWTT too long : Result " + _lasthResult.ToString("d"); break;
                            case -3207: message = parser + "Invalid TAGID value : Result " + _lasthResult.ToString("d"); break;
                            case -3208: message = parser + "Invalid SWTT value : Result " + _lasthResult.ToString("d"); break;
                            case -3250: message = rfconfig + "RFCONFIG Environment variable not found : Result " + _lasthResult.ToString("d"); break;
                            case -3251: message = rfconfig + "RFCONFIG.INI file not found : Result " + _lasthResult.ToString("d"); break;
                            case -3252: message = rfconfig + "No readers defined in RFCONFIG.INI file : Result " + _lasthResult.ToString("d"); break;
                            case -3253: message = rfconfig + "No more readers defined in RFCONFIG.INI file : Result " + _lasthResult.ToString("d"); break;
                            // The -3308 to -3310 entries report a battery level, yet they are
                            // still negative codes, so ReaderProperties callers treat them as
                            // failures.
                            case -3300: message = readersub + "Action invalid: Reader not yet opened : Result " + _lasthResult.ToString("d"); break;
                            case -3301: message = readersub + "Action invalid: Attempt made to read with SWTT fields while SWTT.INI is not loaded : Result " + _lasthResult.ToString("d"); break;
                            case -3302: message = readersub + "Reference to invalid SWTT field# : Result " + _lasthResult.ToString("d"); break;
                            case -3303: message = readersub + "Reader already open : Result " + _lasthResult.ToString("d"); break;
                            case -3304: message = readersub + "SWTT.INI not found : Result " + _lasthResult.ToString("d"); break;
                            case -3305: message = readersub + "Not Enough memory : Result " + _lasthResult.ToString("d"); break;
                            case -3306: message = readersub + "Reader is busy : Result " + _lasthResult.ToString("d"); break;
                            case -3307: message = readersub + "Reader no instance : Result " + _lasthResult.ToString("d"); break;
                            case -3308: message = readersub + "Battery level High : Result " + _lasthResult.ToString("d"); break;
                            case -3309: message = readersub + "Battery level Medium : Result " + _lasthResult.ToString("d"); break;
                            case -3310: message = readersub + "Battery level Low : Result " + _lasthResult.ToString("d"); break;
                            // From -3350 onward, the texts leave out the result number.
                            case -3350: message = writing + "No valid Tags found"; break;
                            case -3351: message = writing + "One or more Tags not found to be written to"; break;
                            case -3352: message = writing + "One or more Tags not written to"; break;
                            case -3400: message = trigger + "Not supported"; break;
                            case -3401: message = trigger + "Unable to start."; break;
                            case -3450: message = "Communitaction timer is not supported."; break;
                            // -3500 is also set directly by ReaderProperties.IdentifyReadEndAddr
                            // when the value given is outside 17 to 105.
                            case -3500: message = "Value out of range"; break;
                            // Any other code at -3000 or below, for example -3015 or -4000, gets
                            // this general text with its number.
                            default: message = "Error in RFID wrapper: Result " + _lasthResult.ToString("d"); break;

                        }
                    }
                    else if (_lasthResult < 0)
                    {
                        // Reached for codes from -2999 to -1; the buffer holds up to 128
                        // characters of text from the library.
                        StringBuilder errorString = new StringBuilder(128);
                        // When the native call returns false, message is not assigned and keeps
                        // the text left by the previous code.
                        if (ITCRFID_GetErrorString(_comHandle, _lasthResult, errorString))
                            message = "RFID-wrapper Error [" + _lasthResult.ToString("d") + "] " + errorString.ToString();
                    }
                    if (rethrow) throw new ReaderException(_lasthResult, message);
                }
                else message = "No error";
            }
        }
        /// <summary>
        /// Accesibility method for the test method, this method 
        /// also resolves the message
        /// </summary>
        protected internal string message;

        
        private IntPtr _comHandle;
        private string xmldoc;
        private string parser;
        private string rfconfig;
        private string readersub;
        private string writing;
        private string trigger;
        /// <summary>
        /// Unicode marshalling passes the StringBuilder as a wide-character buffer, and the library
        /// fills it in place.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ITCRFID.DLL", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        static extern  bool ITCRFID_GetErrorString(
             IntPtr pHandle,  //Pointer to instance created by ITCRFID_InstanceCreate
             int ErrorNumber,  //Number of error to be used
             System.Text.StringBuilder lpErrorString  //  StringBuilder
        );
    }
}
