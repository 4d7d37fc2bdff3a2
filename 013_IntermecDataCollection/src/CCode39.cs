using System;

namespace Intermec.DataCollection
{
    public partial class CSymbology
    {
    /// <summary>
    /// Wraps the Code39.* nf2 items for one scanner port; every get and set is a live native call
    /// with no caching.
    /// </summary>
    public class CCODE39
    {
        private string _scannerPort;
        /// <summary>
        /// Called by CSymbology.scannerPort so that every symbology follows a port change.
        /// </summary>
        public void setScannerPort(string scannerPort)
        {
            _scannerPort = scannerPort;
        }
        public CCODE39(string scannerPort)
        {
            _scannerPort = scannerPort;
        }

        public enum EFullAsciiConversion
        {
            Disable = 0, Enable = 1,
        };

        public enum EReadingRange
        {
            Normal = 0, Extended = 1,
        };

        public enum EReadingTolerance
        {
            High = 0, Medium = 1, Low = 2,
        };

        public enum EStartCharacter
        {
            /// <summary>
            /// The numbering starts at 1; a stored 0 read back through startCharacter still casts
            /// to EStartCharacter, with no named member matching it.
            /// </summary>
            DollarOnly = 1, AsterickOnly = 2, DollarAndAsterick = 3,
        };

        public enum ESymbologyId
        {
            Disable = 0,
            AIMISO_IECStandard = 1, UserDefined = 2,
        };

        public enum EVerifyCheckDigit
        {
            Disable = 0, Modulo43 = 1, FrenchCip = 2, ItalianCpi = 3,
        };

        public enum ELengthMode
        {
            Length1Minimum = 0,
        };
        /// <summary>
        /// By default, the scanner doesn't decode Code39. You must 
        /// first enable Code39 through this property.
        /// </summary>
        public bool Enable
        {
            set
            {
                // bool converts to 1 or 0, the values the scanner uses for on/off items.
                int val = Convert.ToInt32(value);
                SetConfigItem("Code39.Enable=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("Code39.Enable", _scannerPort);
                // Only the exact string "1" means true; any other reply, including the "0"
                // substituted for an empty reply, reads as false.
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
        /// This property specifies whether to convert Code39 data to 
        /// full ASCII or not. By default, it is turned off. To get the 
        /// full range of ASCII characters, it values EFullAsciiConversion.Enable.
        /// You must also turn off start/stop transmission.
        /// </summary>
        public EFullAsciiConversion fullAsciiConversion
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Code39.FullAsciiConversion=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Code39.FullAsciiConversion", _scannerPort);
                // Convert.ToInt32 throws FormatException on a non-numeric reply, whether or not
                // symbology exceptions are enabled.
                val = Convert.ToInt32(tmp);
                return (EFullAsciiConversion)val;
            }
        }

        /// <summary>
        /// This property specifies whether start/stop characters are
        /// stripped in transmission, not scanning. In other words, this 
        /// property controls if the asterisk (*) is transmitted or 
        /// stripped. By default, transmit start/stop is disabled.
        /// </summary>
        public bool StartStopTransmission
        {
            set
            {
                int val = Convert.ToInt32(value);
                // This item name has no trailing '=', so SetConfigItem appends one; the result is
                // the same "Item=value" form as the other setters.
                SetConfigItem("Code39.StartStopTransmission", val.ToString(), _scannerPort);
            }

            get
            {
                string strVal = GetConfigItem("Code39.StartStopTransmission", _scannerPort);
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
        /// This property controls the start/stop transmit character if 
        /// the startStopTransmission flag is enabled. By default, the 
        /// property value is EStartCharacter.DollarAndAsterick.
        /// </summary>
        public EStartCharacter startCharacter
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Code39.StartCharacter=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Code39.StartCharacter", _scannerPort);
                val = Convert.ToInt32(tmp);
                return (EStartCharacter)val;
            }
        }

        /// <summary>
        /// This property controls the restricting of readings to codes that include a 
        /// specified check digit. By default, this feature is disabled. 
        /// To enable this feature, use a value of EVerifyCheckDigit.Modulo43, 
        /// EVerifyCheckDigit.FrenchCip, or EVerifyCheckDigit.ItalianCpi.
        /// </summary>
        public EVerifyCheckDigit verifyCheckDigit
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Code39.VerifyCheckDigit=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Code39.VerifyCheckDigit", _scannerPort);
                val = Convert.ToInt32(tmp);
                return (EVerifyCheckDigit)val;
            }
        }

        /// <summary>
        /// This property controls the transmitting of the check digit as 
        /// part of the message after the check character processing 
        /// indicated by the verifyCheckDigit above. The default is 
        /// disable. 
        /// To enable, use a value of True.
        /// </summary>
        public bool TransmitCheckDigit
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Code39.TransmitCheckDigit=", val.ToString(), _scannerPort);
            }

            get
            {
                string strVal = GetConfigItem("Code39.TransmitCheckDigit", _scannerPort);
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
        /// This property controls the method of reading Code39 by 
        /// contrast. By default, this feature is disabled.        
        /// To enable, use a value of EReadingRange.Extended.
        /// </summary>
        public EReadingRange readingRange
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Code39.ReadingRange=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Code39.ReadingRange", _scannerPort);
                val = Convert.ToInt32(tmp);
                return (EReadingRange)val;
            }
        }

        /// <summary>
        /// This property adjusts decode algorithms to better 
        /// accommodate bad symbols. By default, this property is set
        /// to high safety level, so we are provided the most protection
        /// from misreads. 
        /// </summary>
        public EReadingTolerance readingTolerance
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Code39.ReadingTolerance=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Code39.ReadingTolerance", _scannerPort);
                val = Convert.ToInt32(tmp);
                return (EReadingTolerance)val;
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
                SetConfigItem("Code39.LengthMode=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Code39.LengthMode", _scannerPort);
                val = Convert.ToInt32(tmp);
                return (ELengthMode)val;
            }
        }

        /// <summary>
        /// This property specifies the minimum length between 2 and 
        /// 48. By default, the property is set to 2. 
        /// Code 39 must be enabled.         
        /// lengthMode is set to ELengthMode.Length1Minimum.
        /// </summary>
        public int length1
        {
            set
            {
                int val = Convert.ToInt32(value);
                // The value is sent as given; nothing here enforces the documented range of 2 to
                // 48, so any limit is applied by the scanner.
                SetConfigItem("Code39.Length1=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Code39.Length1", _scannerPort);
                val = Convert.ToInt32(tmp);
                return val;
            }
        }

        /// <summary>
        /// This property specifies the type of Symbology Identifier for 
        /// Code 39. By default, we will use the AIM/ISO/IEC symbology identifier.
        /// </summary>
        public ESymbologyId symbologyId
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Code39.SymbologyId=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Code39.SymbologyId", _scannerPort);
                // The scanner can return "N" for this item; it is mapped to 0 (Disable) instead of
                // being parsed, which would throw.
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
                // When exceptions are disabled this check does nothing and the long value is still
                // sent; when they are enabled it throws before the send.
                if (value.Length > 4) CheckSymbologySetOrGet(ERROR_INVALID_PARAMETER);
                SetConfigItem("Code39.UserDefinedSymbologyId=", value, _scannerPort);
            }

            get
            {
                string strVal = GetConfigItem("Code39.UserDefinedSymbologyId", _scannerPort);
                return strVal;
            }
        }
    }

}
    
}
