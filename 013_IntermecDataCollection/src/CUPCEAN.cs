using System;

namespace Intermec.DataCollection
{
    public partial class CSymbology
    {
    /// <summary>
    /// Wraps the UPCEAN.* nf2 items; UPC-A, UPC-E, EAN-8 and EAN-13 each have their own enable,
    /// check-digit and symbology-ID items.
    /// </summary>
    public class CUPCEAN
    {

        public enum EAddOnDigits
        {
            /// <summary>
            /// Written to the item UPCEAN.Add_onDigits; note the underscore in the item name.
            /// </summary>
            TransmitIfFound = 0, ControlledByAddOnDigits = 1,
        };

        public enum EEan13SymbologyId
        {
            Disable = 0,
            AIMISO_IECStandard = 1, UserDefined = 2,
        };

        public enum EEan8SymbologyId
        {
            Disable = 0,
            AIMISO_IECStandard = 1, UserDefined = 2,
        };

        public enum EUPCASymbologyId
        {
            Disable = 0,
            AIMISO_IECStandard = 1, UserDefined = 2,
        };

        public enum EUPCESymbologyId
        {
            Disable = 0,
            AIMISO_IECStandard = 1, UserDefined = 2,
        };

        private string _scannerPort;
        public void setScannerPort(string scannerPort)
        {
            _scannerPort = scannerPort;
        }
        public CUPCEAN(string scannerPort)
        {
            _scannerPort = scannerPort;
        }

        #region UPC detection properties

        /// <summary>
        /// This property controls the UPCA detection. By default, the UPCA isn't enabled.
        /// </summary>
        public bool EnableUPCA
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("UPCEAN.EnableUPCA=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("UPCEAN.EnableUPCA", _scannerPort);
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
        /// This property controls the UPCE detection. By default, the UPCE isn't enabled.
        /// </summary>
        public bool EnableUPCE
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("UPCEAN.EnableUPCE=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("UPCEAN.EnableUPCE", _scannerPort);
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
        /// This property controlls the EAN8 detection. By default, the EAN8 isn't enabled.
        /// </summary>
        public bool EnableEan8
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("UPCEAN.EnableEan8=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("UPCEAN.EnableEan8", _scannerPort);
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
        /// This property controls the EAN13 detection. By default, the EAN13 isn't enabled.
        /// </summary>
        public bool EnableEan13
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("UPCEAN.EnableEan13=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("UPCEAN.EnableEan13", _scannerPort);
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
        /// This property specifies the attempting of a short decode if 
        /// an add-on code isn't detected. 
        /// By default, this parameter is set to 
        /// EAddOnDigits.ControlledByAddOnDigits.
        /// </summary>
        public EAddOnDigits addOnDigits
        {
            set
            {
                int val = Convert.ToInt32(value);
                // Add-on item names use "Add_on", not "AddOn"; the nf2 name must match exactly.
                SetConfigItem("UPCEAN.Add_onDigits=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("UPCEAN.Add_onDigits", _scannerPort);
                val = Convert.ToInt32(tmp);
                return (EAddOnDigits)val;
            }
        }

        /// <summary>
        /// This property enables the reading of UPC/EAN symbols with 
        /// 2-digit add-ons, and sets the ability to request that these 
        /// symbols be transmitted. By default, 2 Digits Add-on isn't activated.
        /// </summary>
        public bool AddOn2DigitsActive
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("UPCEAN.Add_on2DigitsActive=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("UPCEAN.Add_on2DigitsActive", _scannerPort);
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
        /// This property enables the reading of UPC/EAN symbols with 
        /// 5-digit add-ons, and sets the ability to request that these 
        /// symbols be transmitted. By default, 5 Digits Add-on is not activated.
        /// </summary>
        public bool AddOn5DigitsActive
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("UPCEAN.Add_on5DigitsActive=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("UPCEAN.Add_on5DigitsActive", _scannerPort);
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
        /// This property specifies the number of times that an add-on code must be seen 
        /// before the scanner recognizes a symbol as having that add-on. 
        /// By default this property is zero, which means the scanner recognizes any UPC 
        /// symbol as having an add-on. Higher numbers make the recognition algorithm safer, 
        /// but reduce scan performance.
        /// </summary>
        public int addOnSecurity
        {
            set
            {
                // Sent as given with no range check; per the summary above, 0 means no repeated
                // sightings are required.
                int val = Convert.ToInt32(value);
                SetConfigItem("UPCEAN.Add_onSecurity=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("UPCEAN.Add_onSecurity", _scannerPort);
                val = Convert.ToInt32(tmp);
                return val;
            }
        }

        /// <summary>
        /// This property controls the verification of the check digit 
        /// for UPCA. By default, this feature isn't enabled.
        /// </summary>
        public bool UPCACheckDigit
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("UPCEAN.UPCACheckDigit=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("UPCEAN.UPCACheckDigit", _scannerPort);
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
        /// This property controls the verification of the check digit for UPCE. By default, 
        /// this feature isn't enabled.
        /// </summary>
        public bool UPCECheckDigit
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("UPCEAN.UPCECheckDigit=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("UPCEAN.UPCECheckDigit", _scannerPort);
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
        /// This property controls the verification of the check digit for EAN8. By default, 
        /// this feature isn't enabled.
        /// </summary>
        public bool Ean8CheckDigit
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("UPCEAN.Ean8CheckDigit=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("UPCEAN.Ean8CheckDigit", _scannerPort);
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
        /// This property controls the verification of the check digit for EAN13. By default, 
        /// this feature isn't enabled.
        /// </summary>
        public bool Ean13CheckDigit
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("UPCEAN.Ean13CheckDigit=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("UPCEAN.Ean13CheckDigit", _scannerPort);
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
        /// This property controls the transmitting of the UPCA number system. 
        /// By default, this feature is enabled. 
        /// </summary>
        public bool UPCANumberSys
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("UPCEAN.UPCANumberSys=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("UPCEAN.UPCANumberSys", _scannerPort);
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
        /// This property controls the transmitting of the UPCE number system. 
        /// By default, this feature isn't enabled.
        /// </summary>
        public bool UPCENumberSys
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("UPCEAN.UPCENumberSys=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("UPCEAN.UPCENumberSys", _scannerPort);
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
        /// This property controls the transmitting of UPCA leading zero. 
        /// By default, this feature is enabled.
        /// </summary>
        public bool UPCALeadingZero
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("UPCEAN.UPCALeadingZero=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("UPCEAN.UPCALeadingZero", _scannerPort);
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
        /// This property converts UPCA to EAN13 (U.S. title and ISBN 
        /// conversions also apply to UPCA). By default, this feature is disabled.
        /// </summary>
        public bool UPCAXmitAsEan13
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("UPCEAN.UPCAXmitAsEan13=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("UPCEAN.UPCAXmitAsEan13", _scannerPort);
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
        /// This property controls the conversion of UPCE to UPC. By default, 
        /// this feature is disabled.
        /// </summary>
        public bool UPCEXmitAsUPCA
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("UPCEAN.UPCEXmitAsUPCA=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("UPCEAN.UPCEXmitAsUPCA", _scannerPort);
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
        /// This property converts EAN8 to EAN13 (the title and ISBN conversions also 
        /// apply to EAN8). By default, this feature is enabled.
        /// </summary>
        public bool Ean8XmitAsEan13
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("UPCEAN.Ean8XmitAsEan13=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("UPCEAN.Ean8XmitAsEan13", _scannerPort);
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
        /// This property provides ISBN conversion for EAN13. By default, this feature is enabled.
        /// </summary>
        public bool IsbnConversionForEan13
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("UPCEAN.IsbnConversionForEan13=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("UPCEAN.IsbnConversionForEan13", _scannerPort);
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
        /// This property provides The GTIN Compliant (GS1) feature, which modifies UPC labels to conform to the GTIN rules.
        /// UPCE codes are converted to UPCA format; UPCA codes are converted to EAN-13 format. 
        /// </summary>
        public bool GtinCompliant
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("UPCEAN.GtinCompliant=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("UPCEAN.GtinCompliant", _scannerPort);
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
        #endregion UPC detection properties

        #region Symbology Id

        /// <summary>
        /// This property specifies the type of Symbol Id that needs to be added for UPCA.
        /// By default, we will use the AIM/ISO/IEC symbology identifier.
        /// </summary>
        public EUPCASymbologyId uPCASymbologyId
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("UPCEAN.UPCASymbologyId=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("UPCEAN.UPCASymbologyId", _scannerPort);
                // "N" is mapped to Disable rather than parsed, so Convert.ToInt32 is not handed a
                // letter.
                if (tmp != "N")
                {
                    val = Convert.ToInt32(tmp);
                }
                return (EUPCASymbologyId)val;
            }
        }

        /// <summary>
        /// This property specifies the user defined Symbol Id that is defined by the user for UPCA.
        /// </summary>
        public string UPCAUserDefinedSymId
        {
            set
            {
                // Only the UPC-A user-defined ID is length-checked here; the UPC-E, EAN-8 and
                // EAN-13 setters pass values of any length straight through.
                if (value.Length > 4) CheckSymbologySetOrGet(ERROR_INVALID_PARAMETER);
                SetConfigItem("UPCEAN.UPCAUserDefinedSymId=", value, _scannerPort);
            }

            get
            {
                string strVal = GetConfigItem("UPCEAN.UPCAUserDefinedSymId", _scannerPort);
                return strVal;
            }
        }

        /// <summary>
        /// This property specifies the type of SymbolId that needs to be added for UPCE. 
        /// By default, we will use the AIM/ISO/IEC symbology identifier.
        /// </summary>
        public EUPCESymbologyId uPCESymbologyId
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("UPCEAN.UPCESymbologyId=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("UPCEAN.UPCESymbologyId", _scannerPort);
                if (tmp != "N")
                {
                    val = Convert.ToInt32(tmp);
                }
                return (EUPCESymbologyId)val;
            }
        }

        /// <summary>
        /// This property specifies the user defined Symbol Id that is defined by the user for UPCE.
        /// </summary>
        public string UPCEUserDefinedSymId
        {
            set
            {
                // No 4-character check is made here, unlike the UPC-A setter; the value goes to
                // the scanner unchanged.
                SetConfigItem("UPCEAN.UPCEUserDefinedSymId=", value, _scannerPort);
            }

            get
            {
                string strVal = GetConfigItem("UPCEAN.UPCEUserDefinedSymId", _scannerPort);
                return strVal;
            }
        }

        /// <summary>
        /// This property specifies the type of Symbol Id that needs to be 
        /// added for EAN8. By default, we will use the AIM/ISO/IEC symbology identifier.
        /// </summary>
        public EEan8SymbologyId ean8SymbologyId
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("UPCEAN.Ean8SymbologyId=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("UPCEAN.Ean8SymbologyId", _scannerPort);
                if (tmp != "N")
                {
                    val = Convert.ToInt32(tmp);
                }
                return (EEan8SymbologyId)val;
            }
        }

        /// <summary>
        /// This property specifies the user defined Symbol Id that is defined by the user for EAN8.
        /// </summary>
        public string Ean8UserDefinedSymId
        {
            set
            {
                // Sent without a length check; any limit is applied by the scanner.
                SetConfigItem("UPCEAN.Ean8UserDefinedSymId=", value, _scannerPort);
            }

            get
            {
                string strVal = GetConfigItem("UPCEAN.Ean8UserDefinedSymId", _scannerPort);
                return strVal;
            }
        }

        /// <summary>
        /// This property specifies the typ of Symbol Id that needs to be 
        /// added for EAN13. By default, we will use the AIM/ISO/IEC symbology identifier.
        /// </summary>
        public EEan13SymbologyId ean13SymbologyId
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("UPCEAN.Ean13SymbologyId=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("UPCEAN.Ean13SymbologyId", _scannerPort);
                if (tmp != "N")
                {
                    val = Convert.ToInt32(tmp);
                }
                return (EEan13SymbologyId)val;
            }
        }

        /// <summary>
        /// This property specifies the user defined Symbol Id that is defined by the user for EAN13.
        /// </summary>
        public string Ean13UserDefinedSymId
        {
            set
            {
                // Sent without a length check; any limit is applied by the scanner.
                SetConfigItem("UPCEAN.Ean13UserDefinedSymId=", value, _scannerPort);
            }

            get
            {
                string strVal = GetConfigItem("UPCEAN.Ean13UserDefinedSymId", _scannerPort);
                return strVal;
            }
        } 
        #endregion Symbology Id
    }
}
    
}
