using System;

namespace Intermec.DataCollection
{
    public partial class CSymbology
    {
    /// <summary>
    /// Wraps the Tlc39.* nf2 items.
    /// </summary>
    public class CTLC39
    {
        private string _scannerPort;
        public void setScannerPort(string scannerPort)
        {
            _scannerPort = scannerPort;
        }
        public CTLC39(string scannerPort)
        {
            _scannerPort = scannerPort;
        }

        /// <summary>
        /// By default, the scanner doesn't decode TLC39. You must first 
        /// enable TLC39 through this property.
        /// </summary>
        public bool Enable
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Tlc39.Enable=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("Tlc39.Enable", _scannerPort);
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
        /// This property denotes if the scanner will read AztecMesa (TLC39) bar codes
        /// and Code49 codes are disabled if this parameter is enabled:
        /// TRUE = Decode only linear AztecMesa bar codes; FALSE = Decode
        /// the whole symbology bar codes.
        /// </summary>
        public bool LinearOnlyXmitMode
        {
            set
            {
                int val = Convert.ToInt32(value);
                // 1 limits decoding to the linear part, as the summary above describes; 0 decodes
                // the whole symbology.
                SetConfigItem("Tlc39.LinearOnlyXmitMode=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("Tlc39.LinearOnlyXmitMode", _scannerPort);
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
        /// This property specifies the level of reading redundancy required by this symbology.
        /// By default, this value is set to 0.
        /// </summary>
        public int ECISecurity
        {
            set
            {
                int val = Convert.ToInt32(value);
                // Sent unchecked; 0 is the default described above.
                SetConfigItem("Tlc39.ECISecurity=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Tlc39.ECISecurity", _scannerPort);
                val = Convert.ToInt32(tmp);
                return val;
            }
        }

        /// <summary>
        /// This property specifies the user defined SymbologyId.
        /// </summary>
        public string UserDefinedSymbologyId
        {
            set
            {
                // With exceptions off, values longer than 4 characters are still sent.
                if (value.Length > 4) CheckSymbologySetOrGet(ERROR_INVALID_PARAMETER);
                SetConfigItem("Tlc39.UserDefinedSymbologyId=", value, _scannerPort);
            }

            get
            {
                string strVal = GetConfigItem("Tlc39.UserDefinedSymbologyId", _scannerPort);
                return strVal;
            }
        }
    }

}
    
}
