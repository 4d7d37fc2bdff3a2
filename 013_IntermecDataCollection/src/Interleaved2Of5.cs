using System;

namespace Intermec.DataCollection
{
    public partial class CSymbology
    {
    /// <summary>
    /// Wraps the Interleaved2Of5.* nf2 items; the three length fields work together with
    /// lengthMode.
    /// </summary>
    public class CINTERLEAVED2OF5
    {
        private string _scannerPort;
        public void setScannerPort(string scannerPort)
        {
            _scannerPort = scannerPort;
        }
        public CINTERLEAVED2OF5(string scannerPort)
        {
            _scannerPort = scannerPort;
        }

        public enum ECaseCode
        {
            Disable = 0,
            CheckVerifiedButDiscarded = 1, WithCheckDigit = 2,
        };

        public enum ELengthMode
        {
            /// <summary>
            /// With Lengths1_2_3Fixed, length1 to length3 are read as the allowed fixed lengths,
            /// not as a minimum.
            /// </summary>
            Length1Minimum = 0, Lengths1_2_3Fixed = 1,
        }

        public enum ESymbologyId
        {
            Disable = 0,
            AIMISO_IECStandard = 1, UserDefined = 2,
        };

        public enum EVerifyCheckDigit
        {
            Disable = 0, Modulo10 = 1, FrenchCip = 2,
        };

        /// <summary>
        /// By default, the scanner doesn't decode Interleave2Of5. You must 
        /// first enable Interleave2Of5 through this property.
        /// </summary>
        public bool Enable
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Interleaved2Of5.Enable=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("Interleaved2Of5.Enable", _scannerPort);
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
        /// This property specifies the transmitting of Interleaved 
        /// 2 of 5 data with or without the check digit. By default, this   
        /// property is ECaseCode.Disable.
        /// </summary>
        public ECaseCode caseCode
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Interleaved2Of5.CaseCode=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Interleaved2Of5.CaseCode", _scannerPort);
                // An empty reply is read as "0", which is ECaseCode.Disable, so "no data" and
                // "disabled" look the same when exceptions are off.
                val = Convert.ToInt32(tmp);
                return (ECaseCode)val;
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
                SetConfigItem("Interleaved2Of5.VerifyCheckDigit=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Interleaved2Of5.VerifyCheckDigit", _scannerPort);
                val = Convert.ToInt32(tmp);
                return (EVerifyCheckDigit)val;
            }
        }

        /// <summary>
        /// This property controls the transmitting of the check digit as part 
        /// of the message. The default is disabled.        
        /// If you want this property enabled, caseCode must be ECaseCode.Disable.
        /// </summary>
        public bool TransmitCheckDigit
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Interleaved2Of5.TransmitCheckDigit=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("Interleaved2Of5.TransmitCheckDigit", _scannerPort);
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
        /// This property specifies varying length control modes for Interleaved 
        /// 2 of5 symbols. By default, this 
        /// parameter is set to ELengthMode.Length1Minimum.
        /// </summary>
        public ELengthMode lengthMode
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Interleaved2Of5.LengthMode=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Interleaved2Of5.LengthMode", _scannerPort);
                val = Convert.ToInt32(tmp);
                return (ELengthMode)val;
            }
        }

        /// <summary>
        /// This property specifies the length control mode. By default, the
        /// property is set to zero, and is variable.
        /// </summary>
        public int length1
        {
            set
            {
                int val = Convert.ToInt32(value);
                // Sent unchecked; the summary above describes 0 as variable length.
                SetConfigItem("Interleaved2Of5.Length1=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Interleaved2Of5.Length1", _scannerPort);
                val = Convert.ToInt32(tmp);
                return val;
            }
        }

        /// <summary>
        /// This property specifies varying lengths control modes for 
        /// Interleaved 2 of 5 symbols. By default, the property is set
        /// to zero.
        /// </summary>
        public int length2
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Interleaved2Of5.Length2=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Interleaved2Of5.Length2", _scannerPort);
                val = Convert.ToInt32(tmp);
                return val;
            }
        }

        /// <summary>
        /// This property specifies varying length control modes for Interleaved 2 
        /// of 5 symbols. By default, the property is set to zero.
        /// </summary>
        public int length3
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Interleaved2Of5.Length3=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Interleaved2Of5.Length3", _scannerPort);
                val = Convert.ToInt32(tmp);
                return val;
            }
        }

        /// <summary>
        /// This property specifies the type of Symbology Identifier for 
        /// Interleave2Of5. By default, 
        /// we will use the AIM/ISO/IEC symbology identifier.
        /// </summary>
        public ESymbologyId symbologyId
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Interleaved2Of5.SymbologyId=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Interleaved2Of5.SymbologyId", _scannerPort);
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
                SetConfigItem("Interleaved2Of5.UserDefinedSymbologyId=", value, _scannerPort);
            }

            get
            {
                string strVal = GetConfigItem("Interleaved2Of5.UserDefinedSymbologyId", _scannerPort);
                return strVal;
            }
        }
    }
}
    
}
