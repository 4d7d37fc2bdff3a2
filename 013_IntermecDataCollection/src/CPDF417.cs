using System;

namespace Intermec.DataCollection
{
    public partial class CSymbology
    {
    /// <summary>
    /// Wraps the Pdf417.* nf2 items; the ...Transmitted flags choose which Macro PDF optional
    /// fields are sent.
    /// </summary>
    public class CPDF417
    {
        private string _scannerPort;
        public void setScannerPort(string scannerPort)
        {
            _scannerPort = scannerPort;
        }
        public CPDF417(string scannerPort)
        {
            _scannerPort = scannerPort;
        }

        public enum ESymbologyId
        {
            Disable = 0,
            AIMISO_IECStandard = 1, UserDefined = 2,
        };

        /// <summary>
        /// By default, the scanner doesn't decode PDF417. You must first 
        /// enable PDF417 through this property.
        /// </summary>
        public bool Enable
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Pdf417.Enable=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("Pdf417.Enable", _scannerPort);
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
        /// This property controls the decoding of all PDF417 symbols that 
        /// make up a segment.
        /// If it is disabled (default), only the first symbol that make up a 
        /// segment is decoded.
        /// In case the symbol spans multiple linked structures, every 
        /// linked structure must contain the Macro PDF Control Block and be in the correct order. 
        /// </summary>
        public bool MacroPDFBuffered
        {
            set
            {
                int val = Convert.ToInt32(value);
                // 1 decodes every symbol of a segment; 0 decodes only the first.
                SetConfigItem("Pdf417.MacroPDFBuffered=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("Pdf417.MacroPDFBuffered", _scannerPort);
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
        /// This property enables the transmitting of Code ID, the code type character 
        /// that identifies the symbol. 
        /// By default, this property is disabled.
        /// </summary>
        public bool ControlHeaderTransmission
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Pdf417.ControlHeaderTransmission=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("Pdf417.ControlHeaderTransmission", _scannerPort);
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
        /// This property controls the transmission of FileName when the OptionalFields property is on.
        /// By default, this property is disabled.
        /// </summary>
        public bool OptionalFieldsFileNameXmit
        {
            set
            {
                int val = Convert.ToInt32(value);
                // Only takes effect when the optional fields are on, according to the summary
                // above; no check for that is made here.
                SetConfigItem("Pdf417.OptionalFieldsFileNameXmit=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("Pdf417.OptionalFieldsFileNameXmit", _scannerPort);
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
        /// This property controls the transmitting of the segment counter when the OptionalFields property is on.
        /// By default, this property is disabled.
        /// </summary>
        public bool SegmentCountTransmitted
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Pdf417.SegmentCountTransmitted=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("Pdf417.SegmentCountTransmitted", _scannerPort);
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
        /// This property controls the transmitting of TimeStamp when the OptionalFields property is on.
        /// By default, this property is disabled.
        /// </summary>
        public bool TimeStampTransmitted
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Pdf417.TimeStampTransmitted=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("Pdf417.TimeStampTransmitted", _scannerPort);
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
        /// This property controls the transmitting of Sender when the OptionalFields property is on.
        /// By default, this property is disabled.
        /// </summary>
        public bool SenderTransmitted
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Pdf417.SenderTransmitted=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("Pdf417.SenderTransmitted", _scannerPort);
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
        /// This property controls the transmitting of Addressee when the OptionalFields property is on.
        /// By default, this property is disabled.
        /// </summary>
        public bool AddresseeTransmitted
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Pdf417.AddresseeTransmitted=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("Pdf417.AddresseeTransmitted", _scannerPort);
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
        /// This property controls the transmitting of FileSize when the OptionalFields property is on.
        /// By default, this property is disabled.
        /// </summary>
        public bool FileSizeTransmitted
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Pdf417.FileSizeTransmitted=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("Pdf417.FileSizeTransmitted", _scannerPort);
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
        /// This property controls the transmitting of FileChecksum when the OptionalFields property is enabled. 
        /// By default, this property is disabled.
        /// </summary>
        public bool ChecksumTransmitted
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Pdf417.ChecksumTransmitted=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("Pdf417.ChecksumTransmitted", _scannerPort);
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
        /// This property specifies the type of Symbology Identifier for 
        /// PDF417. By default, we will use the AIM/ISO/IEC symbology identifier.
        /// </summary>
        public ESymbologyId symbologyId
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Pdf417.SymbologyId=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Pdf417.SymbologyId", _scannerPort);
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
                SetConfigItem("Pdf417.UserDefinedSymbologyId=", value, _scannerPort);
            }

            get
            {
                string strVal = GetConfigItem("Pdf417.UserDefinedSymbologyId", _scannerPort);
                return strVal;
            }
        }
    }

}
    
}
