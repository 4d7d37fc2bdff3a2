/*
 * Exposes three MicroPDF417 settings of one scanner port: decoding on/off, Code128 emulation, and
 * a user-defined symbology identifier. Boolean setters send "0" or "1", and getters treat only "1"
 * as true. All traffic goes through the outer class's static SetConfigItem and GetConfigItem,
 * which raise SymbologyException on negative native results only when exceptions are enabled.
 */
using System;

namespace Intermec.DataCollection
{
    public partial class CSymbology
    {
    public class CMICROPDF417
    {
        /// <summary>
        /// Holds the port every property uses. The constructor sets it first, and the outer class's
        /// scannerPort setter replaces it later through setScannerPort.
        /// </summary>
        private string _scannerPort;
        public void setScannerPort(string scannerPort)
        {
            _scannerPort = scannerPort;
        }
        public CMICROPDF417(string scannerPort)
        {
            _scannerPort = scannerPort;
        }

        /// <summary>
        /// By default, the scanner doesn't decode MicroPDF417. You must first 
        /// enable MicroPDF417 through this property.
        /// </summary>
        public bool Enable
        {
            set
            {
                // Convert.ToInt32 maps true to 1 and false to 0 before the value is sent as text.
                int val = Convert.ToInt32(value);
                SetConfigItem("MicroPDF417.Enable=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("MicroPDF417.Enable", _scannerPort);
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
        /// This property controls the decoding of regular Code128 symbols look-alike. 
        /// By default, this property is disabled.
        /// </summary>
        public bool MicroPDFCode128Emulation
        {
            set
            {
                int val = Convert.ToInt32(value);
                // Setting true writes "MicroPDF417.MicroPDFCode128Emulation=1".
                SetConfigItem("MicroPDF417.MicroPDFCode128Emulation=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("MicroPDF417.MicroPDFCode128Emulation", _scannerPort);
                // An empty reply becomes "0" inside GetConfigItem, so a read that returns nothing
                // gives false.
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
                // are on; otherwise it is still written.
                if (value.Length > 4) CheckSymbologySetOrGet(ERROR_INVALID_PARAMETER);
                SetConfigItem("MicroPDF417.UserDefinedSymbologyId=", value, _scannerPort);
            }

            get
            {
                string strVal = GetConfigItem("MicroPDF417.UserDefinedSymbologyId", _scannerPort);
                return strVal;
            }
        }
    }

}
    
}
