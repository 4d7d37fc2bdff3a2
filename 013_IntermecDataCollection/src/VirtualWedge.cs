namespace Intermec.DataCollection
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Text;
    

    /// <summary>
    /// The VirtualWedge object provides manages the behavior for ITC based virtual wedge barcode
    /// scanning devices.
    /// </summary>
    public class VirtualWedge
    {
        /// <summary>Used to ensure that the last HRESULT is always accessible. Guaranteed.</summary>
        private int _lasthResult;
        private string message;
        private string _device;
        private bool _enabled;
        private string _datagrid;
        private string _preamble;
        private string _postamble;
        private uint _codepage;

        [System.Runtime.InteropServices.DllImport("itc50.DLL", CharSet=CharSet.Unicode)]
        private static extern int ITCWedgeEnable(string lpDevice);
        [System.Runtime.InteropServices.DllImport("itc50.DLL", CharSet=CharSet.Unicode)]
        private static extern int ITCWedgeDisable(string lpDevice);
        [System.Runtime.InteropServices.DllImport("itc50.DLL", CharSet=CharSet.Unicode)]
        private static extern int ITCWedgeIsEnabled(string lpDevice, out bool pbIsEnabled);
        [System.Runtime.InteropServices.DllImport("itc50.DLL", CharSet=CharSet.Unicode)]
        private static extern int ITCWedgeIsDisabled(string lpDevice, out bool pbIsDisabled);
        [System.Runtime.InteropServices.DllImport("itc50.DLL", CharSet=CharSet.Unicode)]
        private static extern int ITCWedgeSetDataGrid(string lpDevice, string lpDataGrid);
        [System.Runtime.InteropServices.DllImport("itc50.DLL", CharSet=CharSet.Unicode)]
        private static extern int ITCWedgeGetDataGrid(string lpDevice, StringBuilder lpDataGrid);
        [System.Runtime.InteropServices.DllImport("itc50.DLL", CharSet=CharSet.Unicode)]
        private static extern int ITCWedgeSetPreamble(string lpDevice, string lpPreamblestring);
        [System.Runtime.InteropServices.DllImport("itc50.DLL", CharSet=CharSet.Unicode)]
        private static extern int ITCWedgeGetPreamble(string DeviceName, StringBuilder PreambleString);
        [System.Runtime.InteropServices.DllImport("itc50.DLL", CharSet=CharSet.Unicode)]
        private static extern int ITCWedgeSetPostamble(string lpDevice, string lpPostamblestring);
        [System.Runtime.InteropServices.DllImport("itc50.DLL", CharSet=CharSet.Unicode)]
        private static extern int ITCWedgeGetPostamble(string lpDevice, StringBuilder lpPostamblestring);
        [System.Runtime.InteropServices.DllImport("itc50.DLL", CharSet=CharSet.Unicode)]
        private static extern int ITCWedgeSetCodePage(string lpDevice, uint nCodePage);
        [System.Runtime.InteropServices.DllImport("itc50.DLL", CharSet=CharSet.Unicode)]
        private static extern int ITCWedgeGetCodePage(string lpDevice, out uint lpnCodepage);
        [System.Runtime.InteropServices.DllImport("coredll.dll")]
        private static extern int RegOpenKeyExW(uint hKey, string lpSubKey, int ulOptions, int samDesired, ref uint phkResult);
        [System.Runtime.InteropServices.DllImport("coredll.dll")]
        private static extern int RegQueryValueExW(uint hKey, string lpValueName, int lpReserved, ref int lpType, byte[] lpData, ref int lpcbData);
        [System.Runtime.InteropServices.DllImport("coredll.dll")]
        private static extern int RegCloseKey(uint hKey);

        // Error checking for exceptions
        protected int hResult
        {
            // Holds the code from the last native call, so a caller can read it after a failure.
            get
            {
                return _lasthResult;
            }

            // Every native result is assigned here; any negative value throws at once, so the
            // lines after a failed call never run.
            set
            {
                _lasthResult = value;
                if(_lasthResult < 0)
                {
                    // Only two codes get their own message; any other negative code is reported in
                    // hex, for example -2147467259 reads as 80004005.
                    switch(_lasthResult)
                    {
                        // we give the most common errors a meaningful message
                        // all other errors get a generic message
                        case unchecked((int)0xC14E0000): // invalid scanner name in two's complement (HEX)
                            message = "Invalid scanner name";
                            break;
                        case -5: 
                            message = "Invalid DataGrid string";
                            break;
                        default:
                            message = "Exception in VirtualWedge COM wrapper hResult " + _lasthResult.ToString("X");
                            break;
                    }
                    // throw the exception with the hResult from the MS return
                    throw new VirtualWedgeException(_lasthResult,message);
                }
            }
        }

        /// <summary>Creates the VirtualWedge object.</summary>
        public VirtualWedge()
        {
            // Set upwedge in this scanner
            _device = "default";
        }

        /// <summary>Creates the VirtualWedge object.</summary>
        /// <param name="Device">The barcode scanner name that uses the Intermec virtual wedge DLL
        /// (ITC501.DLL or ITC502.DLL). The default barcode scanner name is "default." The external
        /// barcode scanner name is "ExtScanner."</param>
        public VirtualWedge(string Device)
        {
            // Only these two names are accepted; any other throws before _device is set, so no
            // object exists for a bad name.
            if((Device != "default")&&(Device != "ExtScanner"))
                hResult = unchecked((int)0xC14E0000); // means an invalid scanner name
            _device = Device;
        }

        /// <summary>Indicates whether the virtual wedge is enabled for a scanner.</summary>
        public bool Enabled
        {
            get
            {
                // The call fills _enabled, so the value returned is the device state rather than
                // the last value set.
                hResult = ITCWedgeIsEnabled(_device, out _enabled);
                return _enabled;
            }
            set
            {
                // The cached value is updated before the call, so if the call throws _enabled
                // already holds the requested state.
                _enabled = value;
                // disable or enable virtual wedging
                if(_enabled == true)
                    hResult = ITCWedgeEnable(_device);
                else
                    hResult = ITCWedgeDisable(_device);
            }
        }

        /// <summary>Gets or sets the DataGrid method for a scanner.</summary>
        public string DataGrid
        {
            get 
            {
                // Buffer is 128 characters; the native call gets no length, so the returned text
                // has to fit in it.
                StringBuilder passback = new StringBuilder(128);
                hResult = ITCWedgeGetDataGrid(_device, passback);
                _datagrid = passback.ToString();
                return _datagrid;
            }

            set
            {
                _datagrid = value;
                // Assigning -5 throws "Invalid DataGrid string" here, so a null value never
                // reaches the native call.
                if(_datagrid == null)
                    hResult = -5;
                hResult = ITCWedgeSetDataGrid(_device, _datagrid);
            }
        }

        /// <summary>Gets or sets the preamble for a scanner.</summary>
        public string Preamble
        {
            get
            {
                StringBuilder passback = new StringBuilder(128);
                hResult = ITCWedgeGetPreamble(_device, passback);
                _preamble = passback.ToString();
                return _preamble;
            }

            set
            {
                _preamble = value;
                // A null value is checked before the native call and reported with code -1, not
                // with a device HRESULT.
                if(_preamble == null)
                {
                    message = "Preamble can not be null";
                    // Because _preamble was assigned first, the cached value is null after this
                    // throw.
                    throw new VirtualWedgeException(-1,message);
                }
                hResult = ITCWedgeSetPreamble(_device, _preamble);
            }
        }

        /// <summary>Gets or sets the postamble for a scanner.</summary>
        public string Postamble
        {
            get
            {
                StringBuilder passback = new StringBuilder(128);
                hResult = ITCWedgeGetPostamble(_device, passback);
                _postamble = passback.ToString();
                return _postamble;
            }

            set
            {
                _postamble =  value;
                // Same rule as Preamble: null throws with code -1 before the native call.
                if(_postamble == null)
                {
                    message = "Postamble can not be null";
                    throw new VirtualWedgeException(-1,message);
                }
                hResult = ITCWedgeSetPostamble(_device, _postamble);
            }
        }

        /// <summary>Gets or sets the code page that identifies which code page the virtual
        /// wedge should use when it sends characters to an edit field.</summary>
        public uint CodePage
        {
            get
            {
                // The getter always asks the device, so _codepage is only a cache of the last
                // value read or written.
                hResult = ITCWedgeGetCodePage(_device, out _codepage);
                return _codepage;
            }

            set
            {
                _codepage = value;
                // No range check is done here; an unsupported page is only reported when the
                // native call returns a negative code.
                hResult = ITCWedgeSetCodePage(_device, _codepage);
            }
        }
    }
}
