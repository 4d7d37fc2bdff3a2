/*
 * Exposes Codablock A decoding on/off and its user-defined symbology identifier for a single
 * scanner port. Each property access becomes one native configuration set or get.
 */
using System;

namespace Intermec.DataCollection
{
    public partial class CSymbology
    {
    public class CCODABLOCKA
    {
        /// <summary>
        /// Shared by both properties. The outer class sets it at construction and again through
        /// setScannerPort whenever its own scannerPort changes.
        /// </summary>
        private string _scannerPort;
        public void setScannerPort(string scannerPort)
        {
            _scannerPort = scannerPort;
        }
        public CCODABLOCKA(string scannerPort)
        {
            _scannerPort = scannerPort;
        }

        /// <summary>
        /// By default, the scanner doesn't decode Codablock A. You must 
        /// first enable Codablock A through this property.
        /// </summary>
        public bool Enable
        {
            set
            {
                // true becomes 1, so the item sent is "CodablockA.Enable=1".
                int val = Convert.ToInt32(value);
                SetConfigItem("CodablockA.Enable=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("CodablockA.Enable", _scannerPort);
                // With exceptions disabled, a failed or empty read yields "0" from GetConfigItem
                // and therefore false.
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
                SetConfigItem("CodablockA.UserDefinedSymbologyId=", value, _scannerPort);
            }

            get
            {
                string strVal = GetConfigItem("CodablockA.UserDefinedSymbologyId", _scannerPort);
                return strVal;
            }
        }
    }

}
    
}
