using System;

namespace Intermec.DataCollection
{
    public partial class CSymbology
    {
    /// <summary>
    /// Wraps the Matrix2Of5.* nf2 items; EVerifyCheckDigit is declared here but no property in this
    /// class reads or writes it.
    /// </summary>
    public class CMATRIX2OF5
    {
        private string _scannerPort;
        public void setScannerPort(string scannerPort)
        {
            _scannerPort = scannerPort;
        }
        public CMATRIX2OF5(string scannerPort)
        {
            _scannerPort = scannerPort;
        }

        public enum ELengthMode
        {
            Length1Minimum = 0,
        }

        public enum EVerifyCheckDigit
        {
            Disable = 0, Modulo10 = 1,
        };

        /// <summary>
        /// By default, the scanner doesn't decode Matrix2Of5. You must 
        /// first enable Matrix2Of5 through this property.
        /// </summary>
        public bool Enable
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Matrix2Of5.Enable=", val.ToString(), _scannerPort);
            }
            get
            {
                string strVal = GetConfigItem("Matrix2Of5.Enable", _scannerPort);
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
        /// This property specifies the length control mode. By default, 
        /// this parameter is set to ELengthMode.Length1Minimum.
        /// </summary>
        public ELengthMode lengthMode
        {
            set
            {
                int val = Convert.ToInt32(value);
                SetConfigItem("Matrix2Of5.LengthMode=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Matrix2Of5.LengthMode", _scannerPort);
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
                SetConfigItem("Matrix2Of5.Length1=", val.ToString(), _scannerPort);
            }

            get
            {
                int val = 0;
                string tmp = GetConfigItem("Matrix2Of5.Length1", _scannerPort);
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
                // With exceptions off, values longer than 4 characters are still sent.
                if (value.Length > 4) CheckSymbologySetOrGet(ERROR_INVALID_PARAMETER);
                SetConfigItem("Matrix2Of5.UserDefinedSymbologyId=", value, _scannerPort);
            }

            get
            {
                string strVal = GetConfigItem("Matrix2Of5.UserDefinedSymbologyId", _scannerPort);
                return strVal;
            }
        }
    }

}
    
}
