/*
 * Reads and writes the CanadaPost enable flag and user-defined symbology identifier for one
 * scanner port. Each property access becomes one call into the native scanner library via the
 * outer class's static helpers.
 */
using System;

namespace Intermec.DataCollection
{
    public partial class CSymbology
    {
    public class CCANADAPOST
    {
        private string _scannerPort;
        public void setScannerPort(string scannerPort)
        {
            _scannerPort = scannerPort;
        }
        /// <summary>
        /// Only stores the port. No device call happens until a property is read or written.
        /// </summary>
        public CCANADAPOST(string scannerPort)
        {
            _scannerPort = scannerPort;
        }

        /// <summary>
        /// By default, the scanner doesn't decode CanadaPost. You must first 
        /// enable CanadaPost through this property.
        /// </summary>
        public bool Enable
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("CanadaPost.Enable=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("CanadaPost.Enable", _scannerPort);
                // Any reply other than exactly "1" yields false, including the "0" that replaces
                // an empty reply.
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
                if (value.Length > 4) CheckSymbologySetOrGet(ERROR_INVALID_PARAMETER);
                SetConfigItem("CanadaPost.UserDefinedSymbologyId=", value, _scannerPort);
            }

            get
            {
                // Returns the device's text unchanged. With exceptions off, an empty reply comes
                // back as "0".
                string strVal = GetConfigItem("CanadaPost.UserDefinedSymbologyId", _scannerPort);
                return strVal;
            }
        }
    }

}
    
}
