using System;

namespace Intermec.DataCollection
{
    public partial class CSymbology
    {
    /// <summary>
    /// Wraps the Plessey.* nf2 items; there is no verify-check-digit option here.
    /// </summary>
    public class CPLESSEY
    {
        private string _scannerPort;
        public void setScannerPort(string scannerPort)
        {
            _scannerPort = scannerPort;
        }
        public CPLESSEY(string scannerPort)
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
        /// By default, the scanner doesn't decode Plessey. 
        /// You must first enable Plessey through this property.
        /// </summary>
        public bool Enable
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Plessey.Enable=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("Plessey.Enable", _scannerPort);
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
        /// This property controls the transmitting of the check digit as part 
        /// of the message. The default is disabled.
        /// </summary>
        public bool TransmitCheckDigit
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Plessey.TransmitCheckDigit=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("Plessey.TransmitCheckDigit", _scannerPort);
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
        /// This property specifies varying lengths control modes for Plessey 
        /// symbols. By default, this 
        /// parameter is set to ELengthMode.Length1Minimum.
        /// </summary>
        public ELengthMode lengthMode
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Plessey.LengthMode=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Plessey.LengthMode", _scannerPort);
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
                SetConfigItem("Plessey.Length1=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Plessey.Length1", _scannerPort);
                val = Convert.ToInt32(tmp);
                return val;
            }
        }

        /// <summary>
        /// This property specifies the type of Symbology Identifier for 
        /// Plessey. By default, we will use the AIM/ISO/IEC symbology identifier.
        /// </summary>
        public ESymbologyId symbologyId
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Plessey.SymbologyId=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Plessey.SymbologyId", _scannerPort);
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
                SetConfigItem("Plessey.UserDefinedSymbologyId=", value, _scannerPort);
            }

            get
            {
                string strVal = GetConfigItem("Plessey.UserDefinedSymbologyId", _scannerPort);
                return strVal;
            }
        }
    }

}
    
}
