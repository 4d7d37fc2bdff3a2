using System;

namespace Intermec.DataCollection
{
    public partial class CSymbology
    {
    /// <summary>
    /// Wraps the Code11.* nf2 items.
    /// </summary>
    public class CCODE11
    {
        private string _scannerPort;
        public void setScannerPort(string scannerPort)
        {
            _scannerPort = scannerPort;
        }
        public CCODE11(string scannerPort)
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

        public enum EVerifyCheckDigit
        {
            /// <summary>
            /// Values 1 and 2 give the number of check digits; 0 has no member, although an empty
            /// reply reads as 0.
            /// </summary>
            OneDigit = 1, TwoDigits = 2,
        };

        /// <summary>
        /// By default, the scanner doesn't decode Code 11. You must first enable 
        /// Code 11 through this property.
        /// </summary>
        public bool Enable
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Code11.Enable=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("Code11.Enable", _scannerPort);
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
        /// This property controls the restricting of readings to codes that 
        /// include a specified check digit. By default, this feature is disabled. 
        /// </summary>
        public EVerifyCheckDigit verifyCheckDigit
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Code11.VerifyCheckDigit=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Code11.VerifyCheckDigit", _scannerPort);
                val = Convert.ToInt32(tmp);
                return (EVerifyCheckDigit)val;
            }
        }

        /// <summary>
        /// This property controls the transmitting of the check digit as 
        /// part of the message after the check character processing 
        /// indicated by the verifyCheckDigit above. The default is disabled.
        /// </summary>
        public bool TransmitCheckDigit
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Code11.TransmitCheckDigit=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("Code11.TransmitCheckDigit", _scannerPort);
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
        /// This property specifies varying lengths control modes for Code 11 
        /// symbols. By default, this 
        /// parameter is set to ELengthMode.Length1Minimum.
        /// </summary>
        public ELengthMode lengthMode
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Code11.LengthMode=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Code11.LengthMode", _scannerPort);
                val = Convert.ToInt32(tmp);
                return (ELengthMode)val;
            }
        }

        /// <summary>
        /// This property specifies the length control mode. By default, 
        /// the property is set to 4.
        /// </summary>
        public int length1
        {
            set
            {
                int val = Convert.ToInt32(value);
                // Sent unchecked; 4 is the default described above.
                SetConfigItem("Code11.Length1=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Code11.Length1", _scannerPort);
                val = Convert.ToInt32(tmp);
                return val;
            }
        }

        /// <summary>
        /// This property specifies the type of Symbology Identifier for 
        /// Code 11. By default, we will use the AIM/ISO/IEC symbology identifier.
        /// </summary>
        public ESymbologyId symbologyId
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Code11.SymbologyId=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Code11.SymbologyId", _scannerPort);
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
                if (value.Length > 4) CheckSymbologySetOrGet(ERROR_INVALID_PARAMETER);
                SetConfigItem("Code11.UserDefinedSymbologyId=", value, _scannerPort);
            }

            get
            {
                string strVal = GetConfigItem("Code11.UserDefinedSymbologyId", _scannerPort);
                return strVal;
            }
        }
    }

}
    
}
