using System;

namespace Intermec.DataCollection
{
    public partial class CSymbology
    {
    /// <summary>
    /// Wraps the Codabar.* nf2 items, including concatenation and the start/stop transmit options.
    /// </summary>
    public class CCODABAR
    {

        public enum ECodabarType
        {
            Standard = 0, Abc = 1, Concatenated = 2,
        };

        public enum EConcatenation
        {
            Disable = 0,
            TransmitConcatOnly = 1, TransmitConcatOrSingle = 2,
        };

        public enum EConcatenationMode
        {
            NoRestriction = 0, SecondCodeEquals1stCodeStart = 1, ABC = 2,
        };

        public enum ELengthMode
        {
            Length1Minimum = 0, Lengths1_2_3Fixed = 1,
        };

        public enum EStartStopTransmit
        {
            /// <summary>
            /// Values 0 to 4 select the start/stop characters that are transmitted; the member
            /// names spell out the characters used.
            /// </summary>
            Disable = 0, a_b_c_d = 1, A_B_C_D = 2, a_b_c_d_t_n_asterick_e = 3, DC1_DC2_DC3_DC4 = 4,
        };

        public enum ESymbologyId
        {
            Disable = 0,
            AIMISO_IECStandard = 1, UserDefined = 2,
        };

        public enum ETransmitAbcStartStop
        {
            /// <summary>
            /// This and ETransmitConcatStartStop share the same numbering, but each is written to
            /// its own nf2 item.
            /// </summary>
            Discard = 0, A_B_C_D = 1, DC1_DC2_DC3_DC4 = 2,
        };

        public enum ETransmitConcatStartStop
        {
            Discard = 0, A_B_C_D = 1, DC1_DC2_DC3_DC4 = 2,
        };

        private string _scannerPort;
        public void setScannerPort(string scannerPort)
        {
            _scannerPort = scannerPort;
        }
        public CCODABAR(string scannerPort)
        {
            _scannerPort = scannerPort;
        }
        /// <summary>
        /// By default, the scanner doesn't decode Codabar. You must first 
        /// enable Codabar through this property.
        /// </summary>
        public bool Enable
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Codabar.Enable=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("Codabar.Enable", _scannerPort);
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
        /// This property controls the choice of standard Codabar or the 
        /// Codabar mode incorporating ABC Codabar or Codabar Concatenation. 
        /// Set to Concatenated, both Codabar Concatenation and 
        /// ABC Codabar are enabled. By default, this property 
        /// is Standard.
        /// </summary>
        public ECodabarType codabarType
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Codabar.CodabarType=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Codabar.CodabarType", _scannerPort);
                // A non-numeric reply makes Convert.ToInt32 throw FormatException.
                val = Convert.ToInt32(tmp);
                return (ECodabarType)val;
            }
        }

        /// <summary>
        /// This property controls the start/stop settings for Codabar.
        /// By default, this property is set to EStartStopTransmit.Disable.
        /// </summary>
        public EStartStopTransmit startStopTransmit
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Codabar.StartStopTransmit=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Codabar.StartStopTransmit", _scannerPort);
                val = Convert.ToInt32(tmp);
                return (EStartStopTransmit)val;
            }
        }

        /// <summary>
        /// This property controls the usage of Codabar Library Systems.
        /// By default, this feature is disabled.
        /// </summary>
        public bool CLSILibrarySystem
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Codabar.ClsiLibrarySystem=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("Codabar.ClsiLibrarySystem", _scannerPort);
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
        /// include the Codabar check digit. By default, this feature is disabled. 
        /// </summary>
        public bool VerifyCheckDigit
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Codabar.VerifyCheckDigit=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("Codabar.VerifyCheckDigit", _scannerPort);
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
        /// This property controls the transmitting of the Codabar check digit. The default is disabled. 
        /// </summary>
        public bool TransmitCheckDigit
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Codabar.TransmitCheckDigit=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("Codabar.TransmitCheckDigit", _scannerPort);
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
        /// This property controls the transmitting of ABC codes with a different start/stop pattern
        /// (if necessary) than normal concatenated codes. 
        /// By default, this property is disabled.
        /// </summary>
        public ETransmitAbcStartStop transmitAbcStartStop
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Codabar.TransmitAbcStartStop=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Codabar.TransmitAbcStartStop", _scannerPort);
                val = Convert.ToInt32(tmp);
                return (ETransmitAbcStartStop)val;
            }
        }

        /// <summary>
        /// This property controls the transmitting of start/stop values (if necessary) 
        /// when Concatenation is on. By default, this feature is disabled.
        /// </summary>
        public ETransmitConcatStartStop transmitConcatStartStop
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Codabar.TransmitConcatStartStop=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Codabar.TransmitConcatStartStop", _scannerPort);
                val = Convert.ToInt32(tmp);
                return (ETransmitConcatStartStop)val;
            }
        }

        /// <summary>
        /// This property controls the Codabar Concatenation feature. 
        /// By default, this feature is disabled.
        /// </summary>
        public EConcatenation concatenation
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Codabar.Concatenation=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Codabar.Concatenation", _scannerPort);
                val = Convert.ToInt32(tmp);
                return (EConcatenation)val;
            }
        }
        /// <summary>
        /// This property controls the restrictions on Codabar Concatenation. 
        /// By default, this feature is disabled.
        /// </summary>
        public EConcatenationMode concatenationMode
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Codabar.ConcatenationMode=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Codabar.ConcatenationMode", _scannerPort);
                val = Convert.ToInt32(tmp);
                return (EConcatenationMode)val;
            }
        }

        /// <summary>
        /// This property specifies the length control mode. By 
        /// default, this parameter is set to ELengthMode.Length1Minimum.
        /// </summary>
        public ELengthMode lengthMode
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Codabar.LengthMode=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Codabar.LengthMode", _scannerPort);
                val = Convert.ToInt32(tmp);
                return (ELengthMode)val;
            }
        }

        /// <summary>
        /// This property specifies the length control mode for Codabar. By default, 
        /// the property is set to 5.
        /// </summary>
        public int length1
        {
            set
            {
                int val = Convert.ToInt32(value);
                // With ELengthMode.Lengths1_2_3Fixed, length1 to length3 are the fixed lengths;
                // each is sent unchecked.
                SetConfigItem("Codabar.Length1=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Codabar.Length1", _scannerPort);
                val = Convert.ToInt32(tmp);
                return val;
            }
        }

        /// <summary>
        /// This property specifies the length control mode for Codabar. By default, 
        /// the property is set to 5.
        /// </summary>
        public int length2
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Codabar.Length2=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Codabar.Length2", _scannerPort);
                val = Convert.ToInt32(tmp);
                return val;
            }
        }

        /// <summary>
        /// This property specifies the length control mode for Codabar. By default, 
        /// the property is set to 5.
        /// </summary>
        public int length3
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Codabar.Length3=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Codabar.Length3", _scannerPort);
                val = Convert.ToInt32(tmp);
                return val;
            }
        }

        /// <summary>
        /// This property specifies the type of Symbology Identifier for Codabar.
        /// By default, 
        /// we will use the AIM/ISO/IEC symbology identifier.
        /// </summary>
        public ESymbologyId symbologyId
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Codabar.SymbologyId=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Codabar.SymbologyId", _scannerPort);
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
                SetConfigItem("Codabar.UserDefinedSymbologyId=", value, _scannerPort);
            }

            get
            {
                string strVal = GetConfigItem("Codabar.UserDefinedSymbologyId", _scannerPort);
                return strVal;
            }
        }
    }

}
    
}
