using System;

namespace Intermec.DataCollection
{
    public partial class CSymbology
    {
    /// <summary>
    /// Wraps the Telepen.* nf2 items.
    /// </summary>
    public class CTELEPEN
    {
        private string _scannerPort;
        public void setScannerPort(string scannerPort)
        {
            _scannerPort = scannerPort;
        }
        public CTELEPEN(string scannerPort)
        {
            _scannerPort = scannerPort;
        }

        public enum EFormat
        {
            /// <summary>
            /// Ascii is 0, so an empty reply, read as "0", comes back as Ascii even though the
            /// documented default is Numeric.
            /// </summary>
            Ascii = 0, Numeric = 1,
        };

        public enum ELengthMode
        {
            Length1Minimum = 0,
        }

        /// <summary>
        /// By default, the scanner doesn't decode Telepen. You 
        /// must first enable Telepen through this property.
        /// </summary>
        public bool Enable
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Telepen.Enable=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("Telepen.Enable", _scannerPort);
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
        /// This property controls the data format of the Telepen. 
        /// By default, this property is EFormat.Numeric.
        /// </summary>
        public EFormat format
        {
            set
            {
                int val = 0;
                val = Convert.ToInt32(value);
                SetConfigItem("Telepen.Format=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Telepen.Format", _scannerPort);
                val = Convert.ToInt32(tmp);
                return (EFormat)val;
            }
        }

        /// <summary>
        /// This property specifies the length control mode. By default, 
        /// this parameter is set to ELengthMode.Length1Minimum.
        /// </summary>
        public ELengthMode lengthMode
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Telepen.LengthMode=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Telepen.LengthMode", _scannerPort);
                val = Convert.ToInt32(tmp);
                return (ELengthMode)val;
            }
        }

        /// <summary>
        /// This property specifies the length control mode. By default, 
        /// the property is set to 6.
        /// </summary>
        public int length1
        {
            set
            {
                int val = Convert.ToInt32(value);
                // Sent unchecked; 6 is the default described above.
                SetConfigItem("Telepen.Length1=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Telepen.Length1", _scannerPort);
                val = Convert.ToInt32(tmp);
                return val;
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
                SetConfigItem("Telepen.UserDefinedSymbologyId=", value, _scannerPort);
            }

            get
            {
                string strVal = GetConfigItem("Telepen.UserDefinedSymbologyId", _scannerPort);
                return strVal;
            }
        }
    }

}
    
}
