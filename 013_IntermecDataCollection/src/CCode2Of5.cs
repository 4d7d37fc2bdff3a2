using System;

namespace Intermec.DataCollection
{
    public partial class CSymbology
    {
    /// <summary>
    /// Wraps the Code2Of5.* nf2 items.
    /// </summary>
    public class CCODE2OF5
    {
        private string _scannerPort;
        public void setScannerPort(string scannerPort)
        {
            _scannerPort = scannerPort;
        }
        public CCODE2OF5(string scannerPort)
        {
            _scannerPort = scannerPort;
        }

        public enum EFormat
        {
            /// <summary>
            /// 0 and 1 select the two supported bar formats, as named.
            /// </summary>
            Identicon_6S_sBars = 0, CompIdentics_4S_sBars = 1,
        };

        public enum ELengthMode
        {
            Length1Minimum = 0, Lengths1_2_3Fixed = 1,
        }

        public enum ESymbologyId
        {
            Disable = 0,
            AIMISO_IECStandard = 1, UserDefined = 2,
        };

        public enum EVerifyCheckDigit
        {
            /// <summary>
            /// Only Modulo10 is offered besides Disable.
            /// </summary>
            Disable = 0, Modulo10 = 1,
        };

        /// <summary>
        /// By default, the scanner doesn't decode Code2of5. You must first enable Code 2of 5 through this property.
        /// </summary>
        public bool Enable
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Code2Of5.Enable=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("Code2Of5.Enable", _scannerPort);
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
        /// This property controls the formatting of 2 of 5 data.
        /// By default, this property is EFormat.Identicon_6S_sBars.
        /// </summary>
        public EFormat format
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Code2Of5.Format=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Code2Of5.Format", _scannerPort);
                val = Convert.ToInt32(tmp);
                return (EFormat)val;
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
                SetConfigItem("Code2Of5.VerifyCheckDigit=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Code2Of5.VerifyCheckDigit", _scannerPort);
                val = Convert.ToInt32(tmp);
                return (EVerifyCheckDigit)val;
            }
        }

        /// <summary>
        /// This property controls the transmitting of the check digit as part 
        /// of the message after the check character processing indicated by the 
        /// verifyCheckDigit above. The default is disabled.
        /// </summary>
        public bool TransmitCheckDigit
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Code2Of5.TransmitCheckDigit=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("Code2Of5.TransmitCheckDigit", _scannerPort);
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
        /// This property controls varying length control modes for 2 of 5 
        /// symbols. By default, this 
        /// parameter is set to ELengthMode.Length1Minimum.
        /// </summary>
        public ELengthMode lengthMode
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Code2Of5.LengthMode=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Code2Of5.LengthMode", _scannerPort);
                val = Convert.ToInt32(tmp);
                return (ELengthMode)val;
            }
        }

        /// <summary>
        /// This property specifies the length control mode. By default, 
        /// the property is set to zero.
        /// </summary>
        public int length1
        {
            set
            {
                int val = Convert.ToInt32(value);
                // Sent unchecked; a value of 0 is the default described above.
                SetConfigItem("Code2Of5.Length1=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Code2Of5.Length1", _scannerPort);
                val = Convert.ToInt32(tmp);
                return val;
            }
        }

        /// <summary>
        /// This property specifies varying length control modes for 2 of 5 symbols. By default, 
        /// the property is set to zero.
        /// </summary>
        public int length2
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Code2Of5.Length2=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Code2Of5.Length2", _scannerPort);
                val = Convert.ToInt32(tmp);
                return val;
            }
        }

        /// <summary>
        /// This property specifies varying length control modes for 2 of 5 symbols. By default, 
        /// the property is set to zero.
        /// </summary>
        public int length3
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Code2Of5.Length3=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Code2Of5.Length3", _scannerPort);
                val = Convert.ToInt32(tmp);
                return val;
            }
        }

        /// <summary>
        /// This property specifies the type of Symbology Identifier for Code2Of5. By default, 
        /// we will use the AIM/ISO/IEC symbology identifier.
        /// </summary>
        public ESymbologyId symbologyId
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Code2Of5.SymbologyId=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Code2Of5.SymbologyId", _scannerPort);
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
                SetConfigItem("Code2Of5.UserDefinedSymbologyId=", value, _scannerPort);
            }

            get
            {
                string strVal = GetConfigItem("Code2Of5.UserDefinedSymbologyId", _scannerPort);
                return strVal;
            }
        }
    }

}
    
}
