/*
 * Reads and writes the AustraliaPost settings of one scanner port by passing text items to the
 * outer class's static SetConfigItem and GetConfigItem, which call the native scanner library.
 * Nothing is cached, so every getter queries the device again.
 */
using System;

namespace Intermec.DataCollection
{
    public partial class CSymbology
    {
    public class CAUSTRALIAPOST
    {
        private string _scannerPort;
        public void setScannerPort(string scannerPort)
        {
            _scannerPort = scannerPort;
        }
        public CAUSTRALIAPOST(string scannerPort)
        {
            _scannerPort = scannerPort;
        }

        /// <summary>
        /// By default, the scanner doesn't decode AustraliaPost. You must first 
        /// enable AustraliaPost through this property.
        /// </summary>
        public bool Enable
        {
            set
            {
                // Convert.ToInt32 turns true into 1 and false into 0, so setting true sends
                // "AustraliaPost.Enable=1".
                int val = Convert.ToInt32(value);
                SetConfigItem("AustraliaPost.Enable=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("AustraliaPost.Enable", _scannerPort);
                // Only the exact reply "1" reads as enabled. GetConfigItem turns an empty reply
                // into "0", so that reads as false.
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
                SetConfigItem("AustraliaPost.UserDefinedSymbologyId=", value, _scannerPort);
            }

            get
            {
                string strVal = GetConfigItem("AustraliaPost.UserDefinedSymbologyId", _scannerPort);
                return strVal;
            }
        }
    }

}
    
}
