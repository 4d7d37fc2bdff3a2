/*
 * Controls Postnet on one scanner port through an enable flag, a check-digit transmission flag and
 * a user-defined symbology identifier. Each property access is a single native set or get made
 * through the outer class's SetConfigItem or GetConfigItem. Booleans are exchanged as "0" or "1".
 */
using System;

namespace Intermec.DataCollection
{
    public partial class CSymbology
    {
    /// <summary>
    /// Nested in CSymbology so it can call the static helpers and use the private
    /// ERROR_INVALID_PARAMETER constant directly.
    /// </summary>
    public class CPOSTNET
    {
        private string _scannerPort;
        public void setScannerPort(string scannerPort)
        {
            _scannerPort = scannerPort;
        }
        public CPOSTNET(string scannerPort)
        {
            _scannerPort = scannerPort;
        }

        /// <summary>
        /// By default, the scanner doesn't decode Postnet. You must first 
        /// enable Postnet through this property.
        /// </summary>
        public bool Enable
        {
            set
            {
                // true becomes 1, giving "Postnet.Enable=1".
                int val = Convert.ToInt32(value);
                SetConfigItem("Postnet.Enable=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("Postnet.Enable", _scannerPort);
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
        /// </summary>
        public bool TransmitCheckDigit
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Postnet.TransmitCheckDigit=", val.ToString(), _scannerPort);
            }
            get
            {
                // The key has no '='. Only an exact "1" yields true, so an empty reply, which
                // becomes "0", yields false.
                string strVal = GetConfigItem("Postnet.TransmitCheckDigit", _scannerPort);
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
                // enabled, and otherwise is written anyway.
                if (value.Length > 4) CheckSymbologySetOrGet(ERROR_INVALID_PARAMETER);
                SetConfigItem("Postnet.UserDefinedSymbologyId=", value, _scannerPort);
            }

            get
            {
                string strVal = GetConfigItem("Postnet.UserDefinedSymbologyId", _scannerPort);
                return strVal;
            }
        }
    }

}
    
}
