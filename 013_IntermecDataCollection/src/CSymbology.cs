using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Intermec.DataCollection
{
	/// <summary>
	/// CSymbology is a class intended to facilitate configuring a 
	/// scanner's symbologies through the itcscan scanner interface.
	/// Through this class you can turn on/off the decoding
    /// of symbologies and set their options.
	/// </summary>
    public partial class CSymbology
    {
        /// <summary>
        /// Holds the port that the CSymbology(string) constructor or this setter last assigned; the
        /// parameterless constructor passes "default" to each symbology but leaves this field
        /// unset.
        /// </summary>
        private string _scannerPort;
        public string scannerPort
        {
            get
            {
                return _scannerPort;
            }
            set
            {
                // Each symbology object keeps its own copy of the port, so a new port must be
                // pushed to all of them; a symbology left off this list would go on addressing the
                // old scanner.
                _scannerPort = value;
                Code39.setScannerPort(value);
                UPCEan.setScannerPort(value);
                Code128.setScannerPort(value);
                Interleaved2Of5.setScannerPort(value);
                Code93.setScannerPort(value);
                Codabar.setScannerPort(value);
                Code2Of5.setScannerPort(value);
                Msi.setScannerPort(value);
                Plessey.setScannerPort(value);
                Code11.setScannerPort(value);
                Matrix2Of5.setScannerPort(value);
                Telepen.setScannerPort(value);
                Pdf417.setScannerPort(value);
                MicroPDF417.setScannerPort(value);
                Maxicode.setScannerPort(value);
                Datamatrix.setScannerPort(value);
                QrCode.setScannerPort(value);
                Rss14.setScannerPort(value);
                RssLimited.setScannerPort(value);
                RssExpanded.setScannerPort(value);
                CodablockA.setScannerPort(value);
                CodablockF.setScannerPort(value);
                UccComposite.setScannerPort(value);
                Postnet.setScannerPort(value);
                Planet.setScannerPort(value);
                Bpo.setScannerPort(value);
                CanadaPost.setScannerPort(value);
                AustraliaPost.setScannerPort(value);
                JapanPost.setScannerPort(value);
                DutchPost.setScannerPort(value);
                Aztec.setScannerPort(value);
                Tlc39.setScannerPort(value);
            }
        }
        /// <summary>
        /// Creates one wrapper per symbology, all bound to the same port; both constructors call
        /// this, so every public symbology field is non-null after construction.
        /// </summary>
        private void Init(string scannerPort)
        {
            Code39 = new CCODE39(scannerPort);
            UPCEan = new CUPCEAN(scannerPort);
            Code128 = new CCODE128(scannerPort);
            Interleaved2Of5 = new CINTERLEAVED2OF5(scannerPort);
            Code93 = new CCODE93(scannerPort);
            Codabar = new CCODABAR(scannerPort);
            Code2Of5 = new CCODE2OF5(scannerPort);
            Msi = new CMSI(scannerPort);
            Plessey = new CPLESSEY(scannerPort);
            Code11 = new CCODE11(scannerPort);
            Matrix2Of5 = new CMATRIX2OF5(scannerPort);
            Telepen = new CTELEPEN(scannerPort);
            Pdf417 = new CPDF417(scannerPort);
            MicroPDF417 = new CMICROPDF417(scannerPort);
            Maxicode = new CMAXICODE(scannerPort);
            Datamatrix = new CDATAMATRIX(scannerPort);
            QrCode = new CQRCODE(scannerPort);
            Rss14 = new CRSS14(scannerPort);
            RssLimited = new CRSSLIMITED(scannerPort);
            RssExpanded = new CRSSEXPANDED(scannerPort);
            CodablockA = new CCODABLOCKA(scannerPort);
            CodablockF = new CCODABLOCKF(scannerPort);
            UccComposite = new CUCCCOMPOSITE(scannerPort);
            Postnet = new CPOSTNET(scannerPort);
            Planet = new CPLANET(scannerPort);
            Bpo = new CBPO(scannerPort);
            CanadaPost = new CCANADAPOST(scannerPort);
            AustraliaPost = new CAUSTRALIAPOST(scannerPort);
            JapanPost = new CJAPANPOST(scannerPort);
            DutchPost = new CDUTCHPOST(scannerPort);
            Aztec = new CAZTEC(scannerPort);
            Tlc39 = new CTLC39(scannerPort);
        }
        public CSymbology()
        {
            // The literal "default" is the port name passed to the native calls when no port is
            // given.
            Init("default");
        }
        public CSymbology(string scannerPort)
        {
            _scannerPort = scannerPort;
            Init(scannerPort);
        }

        public CCODE39 Code39;
        public CUPCEAN UPCEan;
        public CCODE128 Code128;
        public CINTERLEAVED2OF5 Interleaved2Of5;
        public CCODE93 Code93;
        public CCODABAR Codabar;
        public CCODE2OF5 Code2Of5;
        public CMSI Msi;
        public CPLESSEY Plessey;
        public CCODE11 Code11;
        public CMATRIX2OF5 Matrix2Of5;
        public CTELEPEN Telepen;
        public CPDF417 Pdf417;
        public CMICROPDF417 MicroPDF417;
        public CMAXICODE Maxicode;
        public CDATAMATRIX Datamatrix;
        public CQRCODE QrCode;
        public CRSS14 Rss14;
        public CRSSLIMITED RssLimited;
        public CRSSEXPANDED RssExpanded;
        public CCODABLOCKA CodablockA;
        public CCODABLOCKF CodablockF;
        public CUCCCOMPOSITE UccComposite;
        public CPOSTNET Postnet;
        public CPLANET Planet;
        public CBPO Bpo;
        public CCANADAPOST CanadaPost;
        public CAUSTRALIAPOST AustraliaPost;
        public CJAPANPOST JapanPost;
        public CDUTCHPOST DutchPost;
        public CAZTEC Aztec;
        public CTLC39 Tlc39;

        #region Interop functions

        /// <summary>
        /// A value of our own, not one returned by the native calls: GetConfigItem substitutes it
        /// when the scanner returns an empty value, so CheckSymbologySetOrGet can report that case.
        /// </summary>
        internal const int NO_DATA_VALUE = -500;
        private const int ERROR_BADDB = -5;
        private const int ERROR_UNKNOWN_TYPE = -7;
        private const int ERROR_NO_SUCH_SCANNER = -8;
        /// <summary>
        /// Used by the UserDefined...SymbologyId setters to reject values longer than 4 characters
        /// before anything is sent to the scanner.
        /// </summary>
        private const int ERROR_INVALID_PARAMETER = -10;
        /// <summary>
        /// This method sets an item in a scanner's configuration, 
        /// following the same format needed on the NF2 command line. Note
        /// pluses should be passed instead of carriage returns in 
        /// multiple item configurations.
        /// </summary>
        /// <param name="lpDevicePort">pointer to a string that contains the device port.</param>
        /// <param name="lpCfgStr">
        /// pointer to a string that contains the nf2 style data collection
        /// category and configuration item name and its new value, e.g: 
        /// Code39.Enable=1/+Codabar.Enable=1
        /// </param>
        /// <returns>ERROR_SUCCESS</returns>
        [DllImport("itcscan.DLL", CharSet = CharSet.Unicode)]
        static extern int ITCSCAN_SetBarcodeConfiguration(string lpDevicePort, string lpCfgStr);

        /// <summary>
        /// This method returns an item in a scanner's configuration given a CCategory.Parameter instance. 
        /// </summary>
        /// <param name="lpDevicePort">pointer to a string that contains the device port.</param>
        /// <param name="lpCfgStr">pointer to a string that contains the CCategory.Parameter instance, e.g. Code39.enable</param>
        /// <param name="attrValue">attribute value.</param>
        /// <param name="attrValueLength">capacity of the attribute value buffer.</param>
        /// <returns>ERROR_SUCCESS</returns>
        [DllImport("itcscan.DLL", CharSet = CharSet.Unicode)]
        static extern int ITCSCAN_GetBarcodeConfiguration(string lpDevicePort, string lpCfgStr, StringBuilder attrValue, int attrValueLength);

        /// <summary>
        /// Applies every setting in the named file in one native call; the file holds one nf2-style
        /// item per line.
        /// </summary>
        [DllImport("itcscan.DLL", CharSet = CharSet.Unicode)]
        static extern int ITCSCAN_SetBarcodeConfigurationFromFile(string aFileName);

        /// <summary>
        /// This method enables the native datamapper logging.
        /// </summary>
        /// <param name="b">true = enable logging, otherwise false.</param>
        [DllImport("itcscan.DLL", CharSet = CharSet.Unicode)]
        static extern void ITCSCAN_SetDataMapperLog(bool b);
        #endregion

        #region Status & Exceptions

        /// <summary>
        /// This flag controls whether exceptions are thrown for Symbology 
        /// settings. By default they are not.
        /// </summary>
        static bool _bThrowSymbologyExceptions = false;
        public void EnableSymbologyExceptions(bool bVal)
        {
            _bThrowSymbologyExceptions = bVal;
        }

        /// <summary>
        /// Static, so enabling exceptions on any CSymbology instance turns them on for every
        /// instance and every port in the process.
        /// </summary>
        static private bool ThrowSymbologyExceptions
        {
            get { return _bThrowSymbologyExceptions; }
            set { _bThrowSymbologyExceptions = value; }
        }

        /// <summary>
        /// Throws a SymbologyException for a negative result when
        /// symbology exceptions are enabled. NO_DATA_VALUE signals
        /// that no attribute value was returned.
        /// </summary>
        protected static void CheckSymbologySetOrGet(int hResult)
        {
            // Only negative results count as failures; zero and positive results pass, and nothing
            // is thrown while exceptions are disabled.
            if (ThrowSymbologyExceptions && hResult < 0)
            {
                string strMessage;
                switch (hResult)
                {
                    case ERROR_BADDB:
                        strMessage = "Exception, settings file error";
                        break;
                    case ERROR_UNKNOWN_TYPE:
                        strMessage = "Exception, no such interface error";
                        break;
                    case ERROR_NO_SUCH_SCANNER:
                        strMessage = "Exception, no such scanner error";
                        break;
                    case ERROR_INVALID_PARAMETER:
                        strMessage = "Exception, allow max 4 ASCII characters";
                        break;
                    case NO_DATA_VALUE:
                        strMessage = "Exception, no attribute value returned";
                        break;
                    default:
                        // Unknown negative codes are shown in hex, for example -1 appears as
                        // FFFFFFFF.
                        strMessage = "Exception setting/getting symbology option, hResult " + hResult.ToString("X");
                        break;
                }
                throw new SymbologyException(hResult, strMessage);
            }
        }

        #endregion

        #region Generic Get/Set Config

        /// <summary>
        /// Reads one nf2-style item such as "Code39.Enable" into a 256-character buffer; an empty
        /// reply becomes "0" so the callers' Convert.ToInt32 still parses it.
        /// </summary>
        public static string GetConfigItem(string cfgItem, string scannerPort)
        {
            int hResult;
            StringBuilder sb = new StringBuilder(256);
            hResult = ITCSCAN_GetBarcodeConfiguration(scannerPort, cfgItem, sb, 256);
            // An empty reply overrides the native result with NO_DATA_VALUE; with exceptions
            // enabled this throws, and otherwise the caller gets "0", which reads as false or as
            // the zero enum value.
            if (sb.Length == 0)
            {
                hResult = NO_DATA_VALUE;
                sb.Append("0");
            }
            CheckSymbologySetOrGet(hResult);
            return sb.ToString();
        }

        /// <summary>
        /// Builds "Item=value" and sends it; callers may pass the item with or without the trailing
        /// '=', as long as it appears only once.
        /// </summary>
        public static void SetConfigItem(string aCfgItem, string value, string scannerPort)
        {
            int hResult;
            StringBuilder sb = new StringBuilder(aCfgItem);
            // Without this check, an item that already ends in '=' would become "Item==value".
            if (!aCfgItem.EndsWith("=")) sb.Append("=");
            sb.Append(value);
            hResult = ITCSCAN_SetBarcodeConfiguration(scannerPort, sb.ToString());
            CheckSymbologySetOrGet(hResult);
        }

        #endregion Generic Get/Set Config

        /// <summary>
        /// This method enables the native datamapper logging.
        /// </summary>
        /// <param name="b">true = enable logging, otherwise false.</param>
        public void EnableDataMapperLog(bool b)
        {
            ITCSCAN_SetDataMapperLog(b);
        }

        /// <summary>
        /// Through the itcscan scanner interface, sets options based
        /// on a path to a config file. The file should have option
        /// parameters line by line in the same format as one would
        /// use with the nf2.exe command line tool or in the custom
        /// configuration string.
        /// </summary>
        /// <param name="aFileName">path of the configuration file.</param>
        public void SetCfgValuesFromFile(string aFileName)
        {
            // The file's result goes through the same exception policy as a single setting.
            int hResult = ITCSCAN_SetBarcodeConfigurationFromFile(aFileName);
            CheckSymbologySetOrGet(hResult);
        }

        /// <summary>
        /// Writes each Enable flag one at a time, so each is a separate native call; if exceptions
        /// are enabled and one fails, the symbologies before it stay enabled and the rest are not
        /// touched.
        /// </summary>
        public void EnableAll()
        {
            this.Code39.Enable = true;

            // UPC/EAN has no single Enable item, so all four variants are switched on separately.
            this.UPCEan.EnableUPCA = true;
            this.UPCEan.EnableUPCE = true;
            this.UPCEan.EnableEan8 = true;
            this.UPCEan.EnableEan13 = true;

            this.Code128.Enable = true;
            this.Interleaved2Of5.Enable = true;
            this.Code93.Enable = true;
            this.Codabar.Enable = true;
            this.Code2Of5.Enable = true;
            this.Msi.Enable = true;
            this.Plessey.Enable = true;
            this.Code11.Enable = true;
            this.Matrix2Of5.Enable = true;
            this.Telepen.Enable = true;
            this.Pdf417.Enable = true;
            this.MicroPDF417.Enable = true;
            this.Maxicode.Enable = true;
            this.Datamatrix.Enable = true;
            this.QrCode.Enable = true;

            this.Rss14.Enable = true;
            this.RssLimited.Enable = true;
            this.RssExpanded.Enable = true;
            this.CodablockA.Enable = true;
            this.CodablockF.Enable = true;
            this.UccComposite.Enable = true;
            this.Postnet.Enable = true;
            this.Planet.Enable = true;
            this.Bpo.Enable = true;
            this.CanadaPost.Enable = true;
            this.AustraliaPost.Enable = true;
            this.JapanPost.Enable = true;
            this.DutchPost.Enable = true;
            this.Aztec.Enable = true;
            this.Tlc39.Enable = true;
        }

        /// <summary>
        /// Mirrors EnableAll; if exceptions are enabled, a failure part way through leaves the
        /// earlier symbologies disabled and the later ones unchanged.
        /// </summary>
        public void DisableAll()
        {
            this.Code39.Enable = false;

            this.UPCEan.EnableUPCA = false;
            this.UPCEan.EnableUPCE = false;
            this.UPCEan.EnableEan8 = false;
            this.UPCEan.EnableEan13 = false;

            this.Code128.Enable = false;
            this.Interleaved2Of5.Enable = false;
            this.Code93.Enable = false;
            this.Codabar.Enable = false;
            this.Code2Of5.Enable = false;
            this.Msi.Enable = false;
            this.Plessey.Enable = false;
            this.Code11.Enable = false;
            this.Matrix2Of5.Enable = false;
            this.Telepen.Enable = false;
            this.Pdf417.Enable = false;
            this.MicroPDF417.Enable = false;
            this.Maxicode.Enable = false;
            this.Datamatrix.Enable = false;
            this.QrCode.Enable = false;

            this.Rss14.Enable = false;
            this.RssLimited.Enable = false;
            this.RssExpanded.Enable = false;
            this.CodablockA.Enable = false;
            this.CodablockF.Enable = false;
            this.UccComposite.Enable = false;
            this.Postnet.Enable = false;
            this.Planet.Enable = false;
            this.Bpo.Enable = false;
            this.CanadaPost.Enable = false;
            this.AustraliaPost.Enable = false;
            this.JapanPost.Enable = false;
            this.DutchPost.Enable = false;
            this.Aztec.Enable = false;
            this.Tlc39.Enable = false;
        }
    }
}
