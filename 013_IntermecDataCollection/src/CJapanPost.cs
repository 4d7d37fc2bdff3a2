/*
 * Controls JapanPost decoding on one scanner port through an enable flag, check-digit transmission
 * and a user-defined symbology identifier. Booleans are sent as "0" or "1" and read back by
 * comparing against "1", while strings pass straight through. Every access goes through the outer
 * class's static SetConfigItem or GetConfigItem, so a failure surfaces as a SymbologyException
 * only when symbology exceptions are enabled.
 */
using System;

namespace Intermec.DataCollection
{
    public partial class CSymbology
    {
    /// <summary>
    /// CSymbology creates one instance in Init and reaches it through its JapanPost field.
    /// </summary>
    public class CJAPANPOST
    {
        private string _scannerPort;
        public void setScannerPort(string scannerPort)
        {
            _scannerPort = scannerPort;
        }
        public CJAPANPOST(string scannerPort)
        {
            _scannerPort = scannerPort;
        }

        /// <summary>
        /// By default, the scanner doesn't decode JapanPost. You must first 
        /// enable JapanPost through this property.
        /// </summary>
        public bool Enable
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("JapanPost.Enable=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("JapanPost.Enable", _scannerPort);
                if (strVal.CompareTo("1") == 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// This property denotes whether to transmit the check digit.
        /// By default, this property is false.
        /// </summary>
        public bool TransmitCheckDigit
        {
            set
            {
                // true gives "JapanPost.TransmitCheckDigit=1".
                int val = Convert.ToInt32(value);
                SetConfigItem("JapanPost.TransmitCheckDigit=", val.ToString(), _scannerPort);
            }
            get
            {
                // The key omits '='. Only an exact "1" counts as true, so "0", an empty reply or
                // any other text reads as false.
                string strVal = GetConfigItem("JapanPost.TransmitCheckDigit", _scannerPort);
                if (strVal.CompareTo("1") == 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// This property specifies the user defined SymbologyId.
        /// </summary>
        public string UserDefinedSymbologyId
        {
            set
            {
                // Null throws on Length. More than four characters throws only when exceptions are
                // enabled.
                if (value.Length > 4) CheckSymbologySetOrGet(ERROR_INVALID_PARAMETER);
                SetConfigItem("JapanPost.UserDefinedSymbologyId=", value, _scannerPort);
            }

            get
            {
                string strVal = GetConfigItem("JapanPost.UserDefinedSymbologyId", _scannerPort);
                return strVal;
            }
        }
    }

}
    
}
