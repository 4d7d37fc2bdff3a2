/*
 * Exposes UCC Composite decoding on/off and its user-defined symbology identifier for one scanner
 * port. Each property access is forwarded as one native configuration set or get through the outer
 * class's static helpers.
 */
using System;

namespace Intermec.DataCollection
{
    public partial class CSymbology
    {
    public class CUCCCOMPOSITE
    {
        private string _scannerPort;
        public void setScannerPort(string scannerPort)
        {
            _scannerPort = scannerPort;
        }
        public CUCCCOMPOSITE(string scannerPort)
        {
            _scannerPort = scannerPort;
        }

        /// <summary>
        /// By default, the scanner doesn't decode UCCComposite. You 
        /// must first enable UCC codes (CompositeCodea, C, and B) through this property.       
        /// </summary>
        public bool Enable
        {
            set
            {
                // true becomes 1, giving "UccComposite.Enable=1".
                int val = Convert.ToInt32(value);
                SetConfigItem("UccComposite.Enable=", val.ToString(), _scannerPort);
            }
            get
            {
                // Reads from the device on every call. Only an exact "1" means enabled.
                string strVal = GetConfigItem("UccComposite.Enable", _scannerPort);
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
                // Null throws on Length. An over-long value throws only when symbology exceptions
                // are enabled.
                if (value.Length > 4) CheckSymbologySetOrGet(ERROR_INVALID_PARAMETER);
                SetConfigItem("UccComposite.UserDefinedSymbologyId=", value, _scannerPort);
            }

            get
            {
                string strVal = GetConfigItem("UccComposite.UserDefinedSymbologyId", _scannerPort);
                return strVal;
            }
        }
    }

}
    
}
