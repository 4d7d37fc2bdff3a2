using System;

namespace Intermec.DataCollection
{
    public partial class CSymbology
    {
    /// <summary>
    /// Wraps the Msi.* nf2 items.
    /// </summary>
    public class CMSI
    {
        private string _scannerPort;
        public void setScannerPort(string scannerPort)
        {
            _scannerPort = scannerPort;
        }
        public CMSI(string scannerPort)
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
            /// There is no member for 0; a reply of 0, including the "0" substituted for an empty
            /// reply, still casts to EVerifyCheckDigit with no named value.
            /// </summary>
            Modulo10 = 1, DoubleModulo10 = 2,
        };

        /// <summary>
        /// By default, the scanner doesn't decode MSI. You must first enable 
        /// MSI through this property.
        /// </summary>
        public bool Enable
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Msi.Enable=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("Msi.Enable", _scannerPort);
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
                SetConfigItem("Msi.VerifyCheckDigit=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Msi.VerifyCheckDigit", _scannerPort);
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
                SetConfigItem("Msi.TransmitCheckDigit=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("Msi.TransmitCheckDigit", _scannerPort);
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
        /// This property specifies varying length control modes for MSI 
        /// symbols. By default, this 
        /// parameter is set to ELengthMode.Length1Minimum.
        /// </summary>
        public ELengthMode lengthMode
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Msi.LengthMode=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Msi.LengthMode", _scannerPort);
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
                SetConfigItem("Msi.Length1=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Msi.Length1", _scannerPort);
                val = Convert.ToInt32(tmp);
                return val;
            }
        }

        /// <summary>
        /// This property specifies the type of Symbology Identifier for MSI. By default, 
        /// we will use the AIM/ISO/IEC symbology identifier.
        /// </summary>
        public ESymbologyId symbologyId
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Msi.SymbologyId=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Msi.SymbologyId", _scannerPort);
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
                SetConfigItem("Msi.UserDefinedSymbologyId=", value, _scannerPort);
            }

            get
            {
                string strVal = GetConfigItem("Msi.UserDefinedSymbologyId", _scannerPort);
                return strVal;
            }
        }
    }
}
    
}
