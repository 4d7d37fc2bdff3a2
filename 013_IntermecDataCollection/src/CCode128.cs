using System;

namespace Intermec.DataCollection
{
    public partial class CSymbology
    {
    /// <summary>
    /// Wraps the Code128.* nf2 items, including the EAN-128/ISBT options and the FNC1 replacement
    /// string.
    /// </summary>
    public class CCODE128
    {

        public enum ECheckDigitVerify
        {
            Disable = 0, FrenchCip = 1,
        };

        public enum EISBTConcatTrans
        {
            Disable = 0, ConcatenatedCodes = 1, ConcatOrSingleCodes = 2,
        };

        public enum EReaderTolerance
        {
            High = 0, Medium = 1, Low = 2,
        };

        public enum ESymbologyId
        {
            Disable = 0,
            AIMISO_IECStandard = 1, UserDefined = 2,
        };

        public enum ELengthMode
        {
            Length1Minimum = 0,
        };

        private string _scannerPort;
        public void setScannerPort(string scannerPort)
        {
            _scannerPort = scannerPort;
        }
        public CCODE128(string scannerPort)
        {
            _scannerPort = scannerPort;
        }
        /// <summary>
        /// By default, the scanner doesn't decode Code128. You must first enable 
        /// Code128 through this property.
        /// </summary>
        public bool Enable
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Code128.Enable=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("Code128.Enable", _scannerPort);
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
        /// This property controls the conversion of Code128 labels containing 
        /// the FNC1 character to EAN128 format. By default, this feature is disabled.
        /// </summary>
        public bool Ean128
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Code128.Ean128=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("Code128.Ean128", _scannerPort);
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
        /// This property controls the transmitting of the EAN128 (like FNC1) 
        /// data identifier before scanned FNC1 code and the transmitting of 
        /// the FNC1 code as a GS character. By default, this feature is disabled.
        /// </summary>
        public bool Ean128Identifier
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Code128.Ean128Identifier=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("Code128.Ean128Identifier", _scannerPort);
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
        /// This property controls the transmit ISBT concatenation, that is 
        /// this property returns the ISBT concatenation status to the host 
        /// during parameter scanning: TRUE = ISBT concatenation transmits concatenated codes; FALSE = ISBT transmits concatenated codes singly.
        /// </summary>
        public bool ISBT128
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Code128.Isbt128=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("Code128.Isbt128", _scannerPort);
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
        /// This property specifies the ISBT concatenated codes recognized by the 
        /// scanner, that is this property returns the status of ISBT concatenated 
        /// codes recognized by the scanner to the host: Disable = Disable ISBT 
        /// concatenation; ConcatenatedCodes = Concatenate ISBT codes; ConcatOrSingleCodes = 
        /// Concatenate ISBT codes 1 2 3, Concatenate ISBT codes 2 3, and Concatenate ISBT codes 1 3.
        /// </summary>
        public EISBTConcatTrans isbtConcatTrans
        {
            set
            {
                int val = Convert.ToInt32(value);
                // The item name ends in an underscore before '=', which is the literal nf2 name
                // "IsbtConcat_Trans_".
                SetConfigItem("Code128.IsbtConcat_Trans_=", val.ToString(),_scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Code128.IsbtConcat_Trans_", _scannerPort);
                val = Convert.ToInt32(tmp);
                return (EISBTConcatTrans)val;
            }
        }

        /// <summary>
        /// This property specifies the combined scanning of up to two ISBTs.
        /// By default, we are disabled. 
        /// Note that isbtConcatTrans is EISBTConcatTrans.Disable.       
        /// </summary>
        public bool ConcatenateISBTCodes
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Code128.ConcatenateIsbtCodes=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("Code128.ConcatenateIsbtCodes", _scannerPort);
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
        /// This property controls the option for the check character verification procedure.
        /// Set the value to ECheckDigitVerify.FrenchCip to enable this Code128 check character. 
        /// By default, we are disabled.
        /// </summary>
        public ECheckDigitVerify checkDigitVerify
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Code128.CheckDigitVerify=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Code128.CheckDigitVerify", _scannerPort);
                val = Convert.ToInt32(tmp);
                return (ECheckDigitVerify)val;
            }
        }

        /// <summary>
        /// This property controls adjustments the decode algorithms to better 
        /// accommodate that symbology. 
        /// By default, we use the highest safety level. We suggest this is useful when the quality of a
        /// symbol is not very good; otherwise fragmenting a symbol may occurs if the medium value is used.
        /// </summary>
        public EReaderTolerance readerTolerance
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Code128.ReaderTolerance=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Code128.ReaderTolerance", _scannerPort);
                val = Convert.ToInt32(tmp);
                return (EReaderTolerance)val;
            }
        }

        /// <summary>
        /// This property specifies the type of SymbolId that needs to be added 
        /// for Ucc_EanCode128. By default, we will use the AIM/ISO/IEC symbology identifier.
        /// </summary>
        public bool UCCEANCode128SymId
        {
            set
            {
                int val = Convert.ToInt32(value);
                // This is a bool mapped to 1/0, although the summary above speaks of an identifier
                // type; only on/off can be written through it.
                SetConfigItem("Code128.Ucc_EANCode128SymId=", val.ToString(), _scannerPort);
            }

            get
            {
                string strVal = GetConfigItem("Code128.Ucc_EANCode128SymId", _scannerPort);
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
        /// This property specifies the type of SymbolId that needs to be added for
        /// ISBT128. By default, we will use the AIM/ISO/IEC symbology identifier.
        /// </summary>
        public bool ISBTSymId
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Code128.IsbtSymId=", val.ToString(), _scannerPort);
            }

            get
            {
                string strVal = GetConfigItem("Code128.IsbtSymId", _scannerPort);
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
        /// This property specifies the length control mode. By default, this 
        /// parameter is set to ELengthMode.Length1Minimum.
        /// </summary>
        public ELengthMode lengthMode
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Code128.LengthMode=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Code128.LengthMode", _scannerPort);
                val = Convert.ToInt32(tmp);
                return (ELengthMode)val;
            }
        }

        /// <summary>
        /// This property specifies the minimum length between 2 and 2367. By default, 
        /// the property is set to 1. Code 128 must be enabled. 
        /// </summary>
        public int length1
        {
            set
            {
                int val = Convert.ToInt32(value);
                // Sent unchecked; the documented range of 2 to 2367 is not enforced here.
                SetConfigItem("Code128.Length1=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Code128.Length1", _scannerPort);
                val = Convert.ToInt32(tmp);
                return val;
            }
        }

        /// <summary>
        /// This property specifies the type of Symbology Identifier. By default, 
        /// we will use the AIM/ISO/IEC symbology identifier.
        /// </summary>
        public ESymbologyId symbologyId
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Code128.SymbologyId=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Code128.SymbologyId", _scannerPort);
                // "N" is treated as Disable.
                if (tmp != "N")
                {
                    val = Convert.ToInt32(tmp);
                }
                return (ESymbologyId)val;
            }
        }

        /// <summary>
        /// This property specifies the user defined SymbolologyId.
        /// </summary>
        public string Code128UserDefSymId
        {
            set
            {
                if (value.Length > 4) CheckSymbologySetOrGet(ERROR_INVALID_PARAMETER);
                SetConfigItem("Code128.Code128UserDefSymId=", value, _scannerPort);
            }

            get
            {
                string strVal = GetConfigItem("Code128.Code128UserDefSymId", _scannerPort);
                return strVal;
            }
        }

        /// <summary>
        /// This property specifies the user defined SymbolologyId.
        /// </summary>
        public string Ean128UserDefSymId
        {
            set
            {
                if (value.Length > 4) CheckSymbologySetOrGet(ERROR_INVALID_PARAMETER);
                SetConfigItem("Code128.Ean128UserDefSymId=", value, _scannerPort);
            }

            get
            {
                string strVal = GetConfigItem("Code128.Ean128UserDefSymId", _scannerPort);
                return strVal;
            }
        }

        /// <summary>
        /// This property specifies the string that is transmitted in place of the FNC1 character.
        /// This property allows for the automatic conversion of the FNC1 
        /// character to the specified characters. 
        /// </summary>
        public string Fnc1Conversion
        {
            set
            {
                // Any string is passed through unchecked, including an empty one, which sends
                // "Code128.Fnc1Conversion=" with no value.
                SetConfigItem("Code128.Fnc1Conversion=", value, _scannerPort);
            }

            get
            {
                string strVal = GetConfigItem("Code128.Fnc1Conversion", _scannerPort);
                return strVal;
            }
        }
    }

}
    
}
