using System;

namespace Intermec.DataCollection
{
    public partial class CSymbology
    {
    /// <summary>
    /// Wraps the Code93.* nf2 items; it supports only the minimum-length mode.
    /// </summary>
    public class CCODE93
    {
        private string _scannerPort;
        public void setScannerPort(string scannerPort)
        {
            _scannerPort = scannerPort;
        }
        public CCODE93(string scannerPort)
        {
            _scannerPort = scannerPort;
        }

        public enum ELengthMode
        {
            Length1Minimum = 0,
        }

        public enum ESymbologyId
        {
            Disable = 0,
            AIMISO_IECStandard = 1, UserDefined = 2,
        };

        /// <summary>
        /// By default, the scanner doesn't decode Code93. You must first 
        /// enable Code93 through this property.
        /// </summary>
        public bool Enable
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Code93.Enable=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("Code93.Enable", _scannerPort);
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
        /// This property specifies the length control mode. By default, 
        /// this parameter is set to ELengthMode.Length1Minimum.
        /// </summary>
        public ELengthMode lengthMode
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Code93.LengthMode=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Code93.LengthMode", _scannerPort);
                val = Convert.ToInt32(tmp);
                return (ELengthMode)val;
            }
        }

        /// <summary>
        /// This property specifies the minimum length between 1 and 80. By default, 
        /// the property is set to 1. Code 93 must be enabled. 
        /// lengthMode is set to ELengthMode.Length1Minimum.
        /// </summary>
        public int length1
        {
            set
            {
                int val = Convert.ToInt32(value);
                // Sent unchecked; the documented range of 1 to 80 is not enforced here.
                SetConfigItem("Code93.Length1=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Code93.Length1", _scannerPort);
                val = Convert.ToInt32(tmp);
                return val;
            }
        }

        /// <summary>
        /// This property specifies the type of Symbology Identifier for Code 93. By default,
        /// we will use the AIM/ISO/IEC symbology identifier.
        /// </summary>
        public ESymbologyId symbologyId
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Code93.SymbologyId=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Code93.SymbologyId", _scannerPort);
                // "N" is treated as Disable.
                if (tmp != "N")
                {
                    val = Convert.ToInt32(tmp);
                }
                return (ESymbologyId)val;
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
                SetConfigItem("Code93.UserDefinedSymbologyId=", value, _scannerPort);
            }

            get
            {
                string strVal = GetConfigItem("Code93.UserDefinedSymbologyId", _scannerPort);
                return strVal;
            }
        }
    }

}
    
}
