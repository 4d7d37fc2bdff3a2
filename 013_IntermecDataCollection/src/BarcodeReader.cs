namespace Intermec.DataCollection
{
    using System;
    using System.ComponentModel;
    using Microsoft.WindowsCE.Forms;
    using System.Text;

    using System.Runtime.InteropServices;

    // Event related definitions

    //
    // WM_SCANNERDATA notification data content definition
    //
    // LOWORD(wParam) = default copy of the barcode data up to 3 bytes, or 0
    // HIWORD(wParam) = length of barcode data (including any prefix/postfix)
    //
    // LOWORD(lParam) = actual 32-bit value of hDevice, or 0 if no lookup attempted
    //

    /// <summary>
    /// The BarcodeReader represents a barcode reader. This object provides
    /// properties and methods to control a Intermec barcode reader.
    /// </summary>
    /// <example>
    /// Here is an example of using the BarcodeReader class.
    /// <code>
    /// BarcodeReader MyScanner1=new BarcodeReader();
    /// try
    /// {
    ///   MyScanner1.ScannerOn = true;
    ///   MyScanner1.Read();
    ///   MyEdit.Text = MyScanner1.DataBufferToString();
    /// }
    /// catch (BarcodeReaderException ex)
    /// {
    ///   MyEdit.Text = ex.Message + " " + ex.hResult.ToString("X");
    /// }
    /// finally
    /// {
    ///   MyScanner1.ScannerOn = false;
    /// }
    /// </code>
    /// </example>
    public partial class BarcodeReader : Component
    {
        //
        // WM_SCANNERCANCELED notification data content definition
        //
        // LOWORD(wParam) = total number of data messages discarded due to cancel request
        // HIWORD(wParam) = total number of data bytes discarded
        //
        // LOWORD(lParam) = 0
        //

        //
        // WM_SCANNERNOTIFY notification data content definition
        //
        // LOWORD(wParam) = dwEventGroup  (see prior discussion)
        // HIWORD(wParam) = dwPortState  (see prior discussion)
        //
        // LOWORD(lParam) = cDeviceType, tchar null-terminated string
        // HIWORD(lParam) = cPortName, tchar null-terminated string
        //

        internal const uint WM_SCANNERDATA     = (1024+1);
        /// <summary>
        /// These are WM_USER (0x400) plus 2, 3 and 4 and must match the values the native library
        /// posts to the message window.
        /// </summary>
        internal const uint WM_SCANNERCANCELED = (1024+2);
        internal const uint WM_SCANNERERROR    = (1024+3);
        internal const uint WM_SCANNERNOTIFY   = (1024+4);

        // Constant for symbology
        /// <summary>
        /// Constant for symbology.
        /// </summary>
        public const int BARCODE_SYMBOLOGY_CODE39	       =	1;
    
        /// <summary>
        /// Constant for symbology.
        /// </summary>
        public const int BARCODE_SYMBOLOGY_CODE93	       =	2;
    
        /// <summary>
        /// Constant for symbology.
        /// </summary>
        public const int BARCODE_SYMBOLOGY_CODE49	       =	3;
    
        /// <summary>
        /// Constant for symbology.
        /// </summary>
        public const int BARCODE_SYMBOLOGY_I2OF5		   =	4;
    
        /// <summary>
        /// Constant for symbology.
        /// </summary>
        public const int BARCODE_SYMBOLOGY_CODABAR	       =	5;
    
        /// <summary>
        /// Constant for symbology.
        /// </summary>
        public const int BARCODE_SYMBOLOGY_UPC			   =	6;
    
        /// <summary>
        /// Constant for symbology.
        /// </summary>
        public const int BARCODE_SYMBOLOGY_CODE128		   =	7;
    
        /// <summary>
        /// Constant for symbology.
        /// </summary>
        public const int BARCODE_SYMBOLOGY_CODE16K	       =	8;
    
        /// <summary>
        /// Constant for symbology.
        /// </summary>
        public const int BARCODE_SYMBOLOGY_PLESSEY	       =	9;
    
        /// <summary>
        /// Constant for symbology.
        /// </summary>
        public const int BARCODE_SYMBOLOGY_CODE11	       =	10;
    
        /// <summary>
        /// Constant for symbology.
        /// </summary>
        public const int BARCODE_SYMBOLOGY_MSI		        =	11;
    
        /// <summary>
        /// Constant for symbology.
        /// </summary>
        public const int BARCODE_SYMBOLOGY_PDF417		   =	12;
    
        /// <summary>
        /// Constant for symbology.
        /// </summary>
        public const int BARCODE_SYMBOLOGY_D2OF5		   =	13;
    
        /// <summary>
        /// Constant for symbology.
        /// </summary>
        public const int BARCODE_SYMBOLOGY_TELEPEN        =	14;
    
        /// <summary>
        /// Constant for symbology.
        /// </summary>
        public const int BARCODE_SYMBOLOGY_MATRIX2OF5	   =	15;
    
        /// <summary>
        /// Constant for symbology.
        /// </summary>
        public const int BARCODE_SYMBOLOGY_CODABLOCK	   =	16;
    
        /// <summary>
        /// Constant for symbology.
        /// </summary>
        public const int BARCODE_SYMBOLOGY_ANKERCODE	   =	17;
    
        /// <summary>
        /// Constant for symbology.
        /// </summary>
        public const int BARCODE_SYMBOLOGY_MAXICODE	       =	18;
    
        /// <summary>
        /// Constant for symbology.
        /// </summary>
        public const int BARCODE_SYMBOLOGY_OTHERBC	       =	19;
    
        /// <summary>
        /// Constant for symbology.
        /// </summary>
        public const int BARCODE_SYMBOLOGY_SYSTEM_EX	   =	20;   
    
        /// <summary>
        /// Constant for symbology.
        /// </summary>
        public const int  BARCODE_SYMBOLOGY_NON_BARCODE	   =	21;
    
        /// <summary>
        /// Constant for symbology.
        /// </summary>
        public const int BARCODE_SYMBOLOGY_DUPLICATE      =	22;
    
        /// <summary>
        /// Constant for symbology.
        /// </summary>
        public const int BARCODE_SYMBOLOGY_UNKNOWN		   =	32;



        // Constants for bitmask 
        /// <summary>
        /// Constant for bitmask symbology.
        /// </summary>
        public const int BARCODE_SYMBOLOGY_CODE39_MASK	   =	0x1;
    
        /// <summary>
        /// Constant for bitmask symbology.
        /// </summary>
        public const int BARCODE_SYMBOLOGY_CODE93_MASK	   =	0x2;
    
        /// <summary>
        /// Constant for bitmask symbology.
        /// </summary>
        public const int BARCODE_SYMBOLOGY_CODE49_MASK	   =	0x4;
    
        /// <summary>
        /// Constant for bitmask symbology.
        /// </summary>
        public const int BARCODE_SYMBOLOGY_I2OF5_MASK	   =	0x8;
    
        /// <summary>
        /// Constant for bitmask symbology.
        /// </summary>
        public const int BARCODE_SYMBOLOGY_CODABAR_MASK	   =	0x10;
    
        /// <summary>
        /// Constant for bitmask symbology.
        /// </summary>
        public const int BARCODE_SYMBOLOGY_UPC_MASK		   =	0x20;
    
        /// <summary>
        /// Constant for bitmask symbology.
        /// </summary>
        public const int BARCODE_SYMBOLOGY_CODE128_MASK	   =	0x40;
    
        /// <summary>
        /// Constant for bitmask symbology.
        /// </summary>
        public const int BARCODE_SYMBOLOGY_CODE16K_MASK	   =	0x80;
    
        /// <summary>
        /// Constant for bitmask symbology.
        /// </summary>
        public const int BARCODE_SYMBOLOGY_PLESSEY_MASK	   =	0x100;
    
        /// <summary>
        /// Constant for bitmask symbology.
        /// </summary>
        public const int BARCODE_SYMBOLOGY_CODE11_MASK	   =	0x200;
    
        /// <summary>
        /// Constant for bitmask symbology.
        /// </summary>
        public const int BARCODE_SYMBOLOGY_MSI_MASK		   =	0x400;
    
        /// <summary>
        /// Constant for bitmask symbology.
        /// </summary>
        public const int BARCODE_SYMBOLOGY_PDF417_MASK	   =	0x800;
    
        /// <summary>
        /// Constant for bitmask symbology.
        /// </summary>
        public const int BARCODE_SYMBOLOGY_D2OF5_MASK	   =	0x1000;
    
        /// <summary>
        /// Constant for bitmask symbology.
        /// </summary>
        public const int BARCODE_SYMBOLOGY_TELEPEN_MASK	   =	0x2000;
    
        /// <summary>
        /// Constant for bitmask symbology.
        /// </summary>
        public const int BARCODE_SYMBOLOGY_MATRIX2OF5_MASK   =	0x4000;
    
        /// <summary>
        /// Constant for bitmask symbology.
        /// </summary>
        public const int BARCODE_SYMBOLOGY_CODABLOCK_MASK    =	0x8000;
    
        /// <summary>
        /// Constant for bitmask symbology.
        /// </summary>
        public const int BARCODE_SYMBOLOGY_ANKERCODE_MASK    =	0x10000;
    
        /// <summary>
        /// Constant for bitmask symbology.
        /// </summary>
        public const int BARCODE_SYMBOLOGY_MAXICODE_MASK	   =	0x20000;
    
        /// <summary>
        /// Constant for bitmask symbology.
        /// </summary>
        public const int BARCODE_SYMBOLOGY_OTHERBC_MASK	   =	0x40000;
    
        /// <summary>
        /// Constant for bitmask symbology.
        /// </summary>
        public const int BARCODE_SYMBOLOGY_SYSTEM_EX_MASK    =	0x80000;
    
        /// <summary>
        /// Constant for bitmask symbology.
        /// </summary>
        public const int BARCODE_SYMBOLOGY_NON_BARCODE_MASK  =	0x100000;
    
        /// <summary>
        /// Constant for bitmask symbology.
        /// </summary>
        public const int BARCODE_SYMBOLOGY_DUPLICATE_MASK    =	0x200000;
    
        /// <summary>
        /// Constant for bitmask symbology.
        /// </summary>
        public const int BARCODE_SYMBOLOGY_UNKNOWN_MASK	   =	unchecked((int)0x80000000);
    
        /// <summary>
        /// Constant for bitmask symbology.
        /// </summary>
        public const int BARCODE_SYMBOLOGY_ALL_MASK	       =	-1;

        // Constants for DataSource
        /// <summary>
        /// Constant for data source.
        /// </summary>
        public const int ITC_DATASOURCE_USERINPUT             = 1;
    
        /// <summary>
        /// Constant for data source.
        /// </summary>
        public const int ITC_DATASOURCE_READER_COMMAND        = 2;
    
        /// <summary>
        /// Constant for data source.
        /// </summary>
        public const int ITC_DATASOURCE_ALL					= -1;


        // Constants for barcode datatype
        /// <summary>
        /// Constant for data type.
        /// </summary>
        public const int     BARCODE_DATA_TYPE_UNKNOWN		= 0;
    
        /// <summary>
        /// Constant for data type.
        /// </summary>
        public const int		BARCODE_DATA_TYPE_ASCII			= 1;
    
        /// <summary>
        /// Constant for data type.
        /// </summary>
        public const int		BARCODE_DATA_TYPE_UNICODE		= 2;
    
        /// <summary>
        /// Constant for data type.
        /// </summary>
        public const int		BARCODE_DATA_TYPE_DOUBLE_BYTE	= 3;

        //
        // dwEventGroup values
        //
        /// <summary>
        /// Constant for notify group event.
        /// </summary>
        public const int NOTIFY_DEVICE_ADDED = 1;
    
        /// <summary>
        /// Constant for notify group event.
        /// </summary>
        public const int NOTIFY_DEVICE_REMOVED = 2;
    
        /// <summary>
        /// Constant for notify group event.
        /// </summary>
        public const int NOTIFY_DEVICE_PORT_STATE_CHANGE = 3;
    
        // NOTIFY_DEVICE_PORT_STATE_CHANGE dwPortState values
        //
        /// <summary>
        /// Constant for notify port state.
        /// </summary>
        public const int NOTIFY_PORT_CHANGE_DEVICE_DISABLED = 1;
    
        /// <summary>
        /// Constant for notify port state.
        /// </summary>
        public const int NOTIFY_PORT_CHANGE_DEVICE_ENABLED = 2;
    
        /// <summary>
        /// Constant for notify port state.
        /// </summary>
        public const int NOTIFY_PORT_CHANGE_DEVICE_INOPERATIVE = 3;
    
        /// <summary>
        /// Constant for notify port state.
        /// </summary>
        public const int NOTIFY_PORT_CHANGE_DEVICE_DISCONNECTED = 4;

        /// <summary>
        /// Private delegate fields sit behind explicit add and remove accessors; firing with no
        /// subscriber leaves them null, so callers must check before invoking.
        /// </summary>
        private BarcodeReadEventHandler BarcodeReadEvent;
        private BarcodeReadCancelEventHandler BarcodeReadCancelEvent;
        private ScannerNotifyEventHandler ScannerNotifyEvent;
        /// <summary>
        /// The event that is triggered when a barcode is read.
        /// </summary>
        public event BarcodeReadEventHandler BarcodeRead
        {
            add 
            {
                BarcodeReadEvent += value;
            }
            remove 
            {
                BarcodeReadEvent -= value;
            }

        }
        /// <summary>
        /// The event that is triggered when a read of a barcode is cancelled.
        /// </summary>
        public event BarcodeReadCancelEventHandler BarcodeReadCanceled
        {
            add
            {
                BarcodeReadCancelEvent += value;
            }
            remove 
            {
                BarcodeReadCancelEvent -= value;
            }

        }
        /// <summary>
        /// The event that is triggered when a message event for a scanner occures.
        /// </summary>
        public event ScannerNotifyEventHandler ScannerNotify
        {
            add
            {
                ScannerNotifyEvent += value;
            }
            remove 
            {
                ScannerNotifyEvent -= value;
            }

        }
        
        /// <summary>
        /// Holds information of all available connected devices.
        /// </summary>
        public Device[] Devices;
        /// <summary>
        /// Zero means no handle is open; Dispose relies on this to skip the close calls.
        /// </summary>
        private int _comHandle;
        /// <summary>
        /// Holds information about the barcode symbology.
        /// </summary>
        public CSymbology symbology;
        /// <summary>
        /// holds later read data
        /// </summary>
        public Byte[] BCDataBuffer;
        
        private System.ComponentModel.Container components = null;
        
        /// <summary>
        /// Not read or written anywhere in this file.
        /// </summary>
        private bool UseOldRead = false;
        /// <summary>
        /// GetDeviceIndex searches only the first DeviceCount entries of Devices, so it must never
        /// exceed the array length.
        /// </summary>
        private int DeviceCount = 0;
        
        // Declare attribute private variables.
        private string _deviceName = "default";

        /// <summary>
        /// Created in ADCInit and passed to the library as the window that receives the scanner
        /// messages below.
        /// </summary>
        internal BarcodeReaderWndProc wndProc = null;
      
        /// <summary>
        /// Size in bytes of BCDataBuffer; the two-argument and BufSize constructors replace it
        /// before ADCInit allocates the buffer.
        /// </summary>
        private uint BCDataBufferSize = 2048;
        /// <summary>
        /// -1 is passed to the native read as the wait time when Read() gets no explicit timeout.
        /// </summary>
        private Int32 BCTimeout = -1;
        
        /// <summary>
        /// Contains the number of bytes in the DataBuffer. This field is filled by the Read function.
        /// </summary>
        public uint BCBytesInBuffer = 0;

        /// <summary>
        /// Receives the value of the Symbology of the scanned barcode through the Read method.
        /// </summary>
        public uint BCSymbology = 0;
        
        /// <summary>
        /// Receives the value of the barcode data type of the scanned barcode through the Read method.
        /// </summary>
        public uint BCDataType = 0;
        
        private bool _ScannerOn = false;
        private bool _ScannerEnable = true;
        /// <summary>
        /// -1 sets every bit, the same as BARCODE_SYMBOLOGY_ALL_MASK; this value is only stored and
        /// is not sent to the scanner here.
        /// </summary>
        private int _SymbologyMask = -1;
        private bool _ContinuesScan = false;

        /// <summary>
        /// Counts all messages that has been discarded by scanner.
        /// </summary>
        public int BCTotalDiscardedMessages = 0;

        /// <summary>
        /// Counts all bytes that has been discarded by scanner.
        /// </summary>
        public int BCTotalDiscardedBytes = 0;

        #region Former COR

        #region OTA/Constructor/Destructor
        /// <summary>
        /// Constructor for BarcodeReader. Use this constructor to create one BarcodeReader object that
        /// can use the default scanner.
        /// </summary>
        /// <example>
        /// Use this constructor to create one BarcodeReader object that can use the default scanner.
        /// <code>
        /// BarcodeReader Scanner1=new BarcodeReader();
        /// </code>
        /// </example>
        public BarcodeReader()
        {
            // The DeviceName setter also creates the CSymbology object, so this must run before
            // ADCInit.
            DeviceName = "default";
            ADCInit();
        }

        /// <summary>
        /// A version of the constructor for the BarcodeReader class
        /// that is overloaded with an integer parameter.
        /// </summary>
        /// <param name="BufSize">The BufSize integer is used to
        /// set an external size for the incoming data buffer.</param>
        /// <example>
        /// Create one BarcodeReader object that can use the default scanner
        /// and allocate a 4K incoming data buffer.
        /// <code>
        /// BarcodeReader Scanner1=new BarcodeReader(4096);
        /// </code>
        /// </example>
        public BarcodeReader( uint BufSize )
        {
            DeviceName = "default";
            // Must be set before ADCInit, which sizes BCDataBuffer and the async read from this
            // value.
            BCDataBufferSize = BufSize;
            ADCInit();
        }

        /// <summary>
        /// Constructor for BarcodeReader.
        /// </summary>
        /// <param name="DeviceName"> The name of the COM port to be opened, for example, "COM2".</param>
        /// <example>
        /// <code>
        /// BarcodeReader Scanner1=new BarcodeReader("COM2");
        /// </code>
        /// </example>
        public BarcodeReader( string DeviceName)
        {
            if( DeviceName == null )
            {
                // Setting a negative code throws straight away, so a null name ends construction
                // here and the lines below never run.
                hr.hResult = unchecked((int)0xC14E0000);   // Invalid scanner name
            }
            this.DeviceName = DeviceName;
            ADCInit();
        }

        /// <summary>
        /// A version of the constructor for the BarcodeReader class
        /// that is overloaded with two parameters.
        /// </summary>
        /// <param name="DeviceName">Create BarcodeReader object with 
        /// the scanner device specified in the DeviceName parameter</param>
        /// <param name="BufSize">The BufSize integer parameter is used to
        /// set an external size for the incoming data buffer.</param>
        /// <example>
        /// Create a named BarcodeReader object that will allocate a 2K incoming data buffer.
        /// When calling this constructor it is also possible to change what
        /// scanner is used or what data buffer size the class allocates for 
        /// when it creates the object. In this example the BarcodeReader object
        /// is specified to be connected to COM4 and allocate a 2024 (2K) incoming
        /// data buffer.
        /// <code>
        /// BarcodeReader Scanner1=new BarcodeReader("COM4",2048);
        /// </code>
        /// </example>
        public BarcodeReader( string DeviceName, uint BufSize )
        {
            if( DeviceName == null )
            {
                hr.hResult = unchecked((int)0xC14E0000);   // Invalid scanner name
            }
            this.DeviceName = DeviceName;
            BCDataBufferSize = BufSize;
            ADCInit();
        }

        /// <summary>
        /// Destructor for BarcodeReader.
        /// </summary>
        ~BarcodeReader()
        {
            // Only unmanaged cleanup is allowed from the finalizer; passing false still closes the
            // native handle but skips the managed components.
            Dispose(false);
        }
        #endregion OTA/Constructor/Destructor
        #endregion

        #region Public Functions
        /// <summary>
        /// Reads scanned data.
        /// </summary>
        /// <example>
        /// Scan one barcode and put the result to the screen.
        /// <code>
        /// try 
        /// {
        ///     Scanner1.Timeout = 10000;
        ///     Scanner1.Read();
        ///     MyEdit.Text = Scanner1.DataBufferToString();
        /// 
        ///     if (Scanner1.SymBologyMask == Scanner1.BARCODE_SYMBOLOGY_CODE39_MASK)
        ///         MyLabel.Text = "CODE39";
        ///     else if(Scanner1.SymBologyMask == BarcodeReader.BARCODE_SYMBOLOGY_UPC_MASK)
        ///         MyLabel.Text = "UPC";
        ///         MyLabel.Refresh();
        ///     }
        ///     catch( Exception ex )
        ///     {
        ///         MyLabel.Text = ex.Message;
        ///     }
        /// </code>
        /// </example>
        public void Read()
        {
            // Every public member starts with this guard; after Dispose sets DeviceName to null,
            // any further use throws "Invalid scanner name".
            if( DeviceName == null )
            {
                hr.hResult = unchecked((int)0xC14E0000);   // Invalid scanner name
            }
            // Fills BCDataBuffer and sets BCBytesInBuffer, BCSymbology and BCDataType;
            // DataBufferToString reads these afterwards.
            hr.hResult = ITCScanWrapper.ITCSCAN_OldRead( _comHandle, BCDataBuffer, 
                                                       BCDataBufferSize, 
                                                       ref BCBytesInBuffer,
                                                       BCTimeout,
                                                       ref BCSymbology,
                                                       ref BCDataType );         
        }

        /// <summary>
        /// Reads scanned data with a specific timeout.
        /// </summary>
        /// <param name="Timeout">The Timeout parameter is an integer value that
        /// specifies the scanners timeout value. This parameter does not require
        /// the scanner object to be preconfigured and can be used individually in
        /// reading the scanner.</param>
        /// <example>
        /// <code>
        /// Scanner1.Read(5000);
        /// </code>
        /// </example>
        public void Read(Int32 Timeout)
        {
            if( DeviceName == null )
            {
                hr.hResult = unchecked((int)0xC14E0000);   // Invalid scanner name
            }
            hr.hResult = ITCScanWrapper.ITCSCAN_OldRead( _comHandle, BCDataBuffer, 
                                                        BCDataBufferSize, 
                                                        ref BCBytesInBuffer,
                                                        Timeout,
                                                        ref BCSymbology,
                                                        ref BCDataType );         
        }
        
        /// <summary>
        /// Sets the action mode for the next scanning, and enables and disables scanning devices.
        /// </summary>
        /// <value>ITC_DATASOURCE_ALL, open all connected devices, ITC_DATASOURCE_READER_COMMAND, only open scanners, and ITC_DATASOURCE_USER_INPUT, only open keyboards.</value>
        public int SetActionOnNextDevice
        {
            set {
                if( DeviceName == null )
                {
                    hr.hResult = unchecked((int)0xC14E0000);   // Invalid scanner name
                }
                hr.hResult = ITCScanWrapper.ITCSCAN_SetActionOnNextDevice( _comHandle, value );
            }
        }
        /// <summary>
        /// Sets a value in a symbology attribute.
        /// </summary>
        /// <param name="Attribute">The name of the attribute that is to be set.</param>
        /// <param name="Data">The value that the symbology will be set to.</param>
        public void SetAttribute(byte Attribute, byte Data)
        {
            if( DeviceName == null )
            {
                hr.hResult = unchecked((int)0xC14E0000);   // Invalid scanner name
            }
            // The native call takes a byte array and a length, so the single value is wrapped in a
            // one-byte array.
            byte[] MyData = new byte[1];
            MyData[0] = Data;
            hr.hResult = ITCScanWrapper.ITCSCAN_SetAttribute(_comHandle, Attribute, MyData, 1);
        }

        /// <summary>
        /// Prepares the reader for threaded reading and sets whether reading restarts automatically.
        /// </summary>
        /// <param name="Auto">True to read automatically after each scan.</param>
        public void ThreadedRead(bool Auto)
        {
            if( DeviceName == null )
            {
                hr.hResult = unchecked((int)0xC14E0000);   // Invalid scanner name
            }
            // Neither return value is checked, so failures here are not reported through hr.
            ITCScanWrapper.ITCSCAN_SetWaitEvent(_comHandle);
            ITCScanWrapper.ITCSCAN_SetAutoReadFlag(_comHandle, Auto);
        }

        /// <summary>
        /// Releases all resources used by the BarcodeReader.
        /// </summary>
        public new void Dispose()
        {
            // Dispose(true) still needs DeviceName to turn the scanner off, so the name is cleared
            // only after it.
            Dispose(true);
            symbology = null;
            DeviceName = null;
            GC.SuppressFinalize(this);
        }

        #endregion Public Functions
        #region old_COR_attributes

        #region Public Attributes
        /// <summary>
        /// Gets and sets a Filter grid for the scanner.
        /// </summary>
        /// <value>A string value for the filter string. For example '0.1' enables all symbologies.</value>
        public string FilterGrid
        {
            set{ 
                if( DeviceName == null )
                {
                    hr.hResult = unchecked((int)0xC14E0000);   // Invalid scanner name
                }
                if( value == null )
                {
                    // A null grid throws here, before it reaches the native call.
                    hr.hResult = unchecked((int)0xFFFFFFFB);   // ITCSCAN_INVALID_FILTER_GRID
                }
                hr.hResult = ITCScanWrapper.ITCSCAN_SetScannerFilterGrid(_comHandle, value ); }
            get{ 
                if( DeviceName == null )
                {
                    hr.hResult = unchecked((int)0xC14E0000);   // Invalid scanner name
                }
                // Like the Device getter, the buffer holds 255 characters and the library may
                // update the length.
                int DefSize = 255;
                StringBuilder sbFilteGrid = new StringBuilder(DefSize);
                hr.hResult = ITCScanWrapper.ITCSCAN_GetScannerFilterGrid(_comHandle, sbFilteGrid, ref DefSize);
                string sFilterGrid= sbFilteGrid.ToString();
                return sFilterGrid; 
            }
        }

        /// <summary>
        /// Enables and disables the scanner.
        /// </summary>
        /// <value>True to turn on the scanner, false to turn off the scanner.</value>
        /// <example>
        /// <code> Scanner1.ScannerOn=true; </code>
        /// </example>
        public bool ScannerOn
        {
            set{
                if( DeviceName == null )
                {
                    hr.hResult = unchecked((int)0xC14E0000);   // Invalid scanner name
                }
                // The cached state is updated before the native call, so a failed trigger leaves
                // _ScannerOn showing the requested value.
                _ScannerOn = value;
                hr.hResult = ITCScanWrapper.ITCSCAN_SetTriggerScanner(_comHandle, value); 
            }
            get { 
                if( DeviceName == null )
                {
                    hr.hResult = unchecked((int)0xC14E0000);   // Invalid scanner name
                }
                return _ScannerOn; 
            }
        }
        /// <summary>
        /// Sets the Data LED on the scanner.
        /// </summary>
        public bool DataLED
        {
            set{ 
                if( DeviceName == null )
                {
                    hr.hResult = unchecked((int)0xC14E0000);   // Invalid scanner name
                }
                hr.hResult = ITCScanWrapper.ITCSCAN_SetDataLED(_comHandle, value); }
        }

        /// <summary>
        /// Sets the Read LED on the scanner.
        /// </summary>
        public bool ReadLED
        {
            set{ 
                if( DeviceName == null )
                {
                    hr.hResult = unchecked((int)0xC14E0000);   // Invalid scanner name
                }
                hr.hResult = ITCScanWrapper.ITCSCAN_SetReadLED(_comHandle, value); }
        }
        
        /// <summary>
        /// Gets and sets if the scanner is enabled.
        /// </summary>
        public bool ScannerEnable
        {
            get{ 
                if( DeviceName == null )
                {
                    hr.hResult = unchecked((int)0xC14E0000);   // Invalid scanner name
                }
                int iValue = 0;
                hr.hResult = ITCScanWrapper.ITCSCAN_GetScannerEnable(_comHandle, ref iValue );
                if(iValue != 0)
                    _ScannerEnable = true;
                else
                    _ScannerEnable = false;
            
                return _ScannerEnable; 
            }
            set { 
                if( DeviceName == null )
                {
                    hr.hResult = unchecked((int)0xC14E0000);   // Invalid scanner name
                }
                int value1 = 0;
                // Only true is sent as 1; false keeps the default 0.
                _ScannerEnable = value;
                if(_ScannerEnable == true)
                    value1 = 1;
                hr.hResult = ITCScanWrapper.ITCSCAN_SetScannerEnable(_comHandle, value1); }
        }

        /// <summary>
        /// Gets and sets the symbology type mask that is checked against the type of barcode that the scanner has read.
        /// </summary>
        public int SymbologyMask
        {
            get{ 
                if( DeviceName == null )
                {
                    hr.hResult = unchecked((int)0xC14E0000);   // Invalid scanner name
                }
                return _SymbologyMask;
            }
            set { 
                if( DeviceName == null )
                {
                    hr.hResult = unchecked((int)0xC14E0000);   // Invalid scanner name
                }
                _SymbologyMask = value; }
        }

        /// <summary>
        /// Gets and sets whether the scanner should continuously trigger after each scan.
        /// </summary>
        /// <value>Sets or gets a boolean true or false, whether the scanner should continuesly scan or not.</value>
        public bool ContinuesScan
        {
            get
            {
                if( DeviceName == null )
                {
                    hr.hResult = unchecked((int)0xC14E0000);   // Invalid scanner name
                }
                return _ContinuesScan;
            }
            set
            {
                if( DeviceName == null )
                {
                    hr.hResult = unchecked((int)0xC14E0000);   // Invalid scanner name
                }
                _ContinuesScan = value;
                // The return value is ignored, so the stored flag may not match the device if the
                // call fails.
                ITCScanWrapper.ITCSCAN_SetContinuousReadFlag(_comHandle, _ContinuesScan);
            }

        }

        #endregion Public Attributes
        #region Private Functions

        /// <summary>
        /// Hidden message-only window that turns the library's posted messages into calls on the
        /// owning reader.
        /// </summary>
        internal class BarcodeReaderWndProc : MessageWindow
        {
            private BarcodeReader _BarcodeReader = null;
            public BarcodeReaderWndProc( BarcodeReader Parent )
            {
                _BarcodeReader = Parent;
            }
            protected override void WndProc(ref Message m)
            {
                switch( m.Msg )
                {
                    case (int)WM_SCANNERDATA:
                        _BarcodeReader.SendScanGetData( m.WParam );
                        break;
                    case (int)WM_SCANNERCANCELED:
                        _BarcodeReader.SendScanCanceledData();
                        break;
                    case (int)WM_SCANNERERROR:
                        // A scanner error arrives as the result code in lParam; a negative value
                        // throws from inside the window procedure.
                        hr.hResult = ((IntPtr)m.LParam).ToInt32();
                        break;
                    case (int)WM_SCANNERNOTIFY:
                        _BarcodeReader.SendScanNotificationData( m.WParam );
                        break;
                    default:
                        break;
                }
                // The base window procedure runs for every message, including those handled above.
                base.WndProc( ref m );
            }
        }

        /// <summary>
        /// Releases all resources used by the BarcodeReader.
        /// </summary>
        /// <param name="disposing">True if disposing.</param>
        protected override void Dispose( bool disposing )
        {
            // Release the native COM port.
            if( disposing )
            {
                // Release the managed resources you added in
                // this derived class here.
                if(components != null)
                {
                    components.Dispose();
                }
            }
            // The reading is stopped and the trigger released before the handle is closed,
            // since both need a valid handle.
            if( _comHandle != 0 )
            {
                ITCScanWrapper.ITCSCAN_WinStopReading( _comHandle );
                if( disposing )
                {
                    if(this.ScannerOn==true)
                        this.ScannerOn=false;
                    hr.hResult = ITCScanWrapper.ITCSCAN_Close( _comHandle );
                }
                else
                {
                    if( _ScannerOn )
                        ITCScanWrapper.ITCSCAN_SetTriggerScanner( _comHandle, false );
                    ITCScanWrapper.ITCSCAN_Close( _comHandle );
                }
            }
            // Cleared even if closing throws nothing, so a second Dispose does not close the
            // same handle twice.
            _comHandle = 0;
            // Call base class implementation.
            base.Dispose( disposing );
        }

        private void ADCInit()
        {
            
            if( DeviceName == null )
            {
                hr.hResult = unchecked((int)0xC14E0000);   // Invalid scanner name
            }
            // Replaces the CSymbology created by the DeviceName setter, which already held this
            // name.
            symbology = new CSymbology(DeviceName);

            wndProc = new BarcodeReaderWndProc( this );
            try
            {
                // ITCSCAN_Open2 also registers the message window; when the library lacks that
                // export, the call raises MissingMethodException and the plain open is used.
                hr.hResult = ITCScanWrapper.ITCSCAN_Open2( ref _comHandle, DeviceName, wndProc.Hwnd );
            }
            catch( MissingMethodException )
            {
                // Device doesn't support open2
                hr.hResult = ITCScanWrapper.ITCSCAN_Open( ref _comHandle, DeviceName );
            }
            // Allocated after the handle opens, so a failed open throws before any buffer is made.
            BCDataBuffer=new byte[BCDataBufferSize];
            // Starts message-driven reading into the window, sized by the same BCDataBufferSize as
            // the local buffer.
            hr.hResult = ITCScanWrapper.ITCSCAN_WinAsyncRead( _comHandle, wndProc.Hwnd, BCDataBufferSize );
        }
        #endregion Private Functions
        #region Additional
        /// <summary>
        /// Gets and sets the Name of the device used. This attribute defines which scanner and port that is used.
        /// </summary>
        public string DeviceName
        {
            get { return _deviceName; } 
            set
            {
                _deviceName = value;
                // set port property...
                if( _deviceName != null )
                {
                    // The constructors set DeviceName before ADCInit, so symbology is usually
                    // created here first.
                    if(this.symbology == null)
                        this.symbology = new CSymbology(_deviceName);
                    else
                        symbology.scannerPort = _deviceName;
                }
            }
        }
                
        #endregion Additional

        #region Functions COR
        /// <summary>
        /// Converts the buffer that contains the data read by the Read() method to a char representation.
        /// </summary>
        /// <returns>Returns the char representation of the received buffer after a scan of a barcode.</returns>
        public string DataBufferToString()
        {
            if( DeviceName == null )
            {
                hr.hResult = unchecked((int)0xC14E0000);   // Invalid scanner name
            }
            // Bytes are read as ASCII, so anything above 0x7F does not come back as the original
            // character.
            return System.Text.Encoding.ASCII.GetString(BCDataBuffer,0,(int)BCBytesInBuffer);
        }
        private int GetDeviceIndex(int DeviceHandle)
        {
            if( DeviceName == null )
            {
                hr.hResult = unchecked((int)0xC14E0000);   // Invalid scanner name
            }
            // -1 means no device in the list has this handle.
            int DeviceIndex = -1;
            for(int i=0;i<DeviceCount;i++)
            {
                if(Devices[i].DeviceHandle == DeviceHandle)
                {
                   DeviceIndex=i;
                   break;
                }
            }
            return DeviceIndex;
        }
        #endregion Functions COR
        
        #region Former ENUM
        /// <summary>
        /// The kind of event reported by a scanner notification.
        /// </summary>
        public enum NotifyGroupEvent : int
        {
            /// <summary>
            /// Values match NOTIFY_DEVICE_ADDED, NOTIFY_DEVICE_REMOVED and
            /// NOTIFY_DEVICE_PORT_STATE_CHANGE above.
            /// </summary>
            DeviceAdded = 1,
            DeviceRemoved = 2,
            DevicePortStateChange = 3,
        }

        /// <summary>
        /// The port state reported by a scanner notification.
        /// </summary>
        public enum NotifyPortState : int
        {
            /// <summary>
            /// Values match the NOTIFY_PORT_CHANGE_DEVICE_ constants above.
            /// </summary>
            DeviceDisabled = 1,
            DeviceEnabled = 2,
            DeviceInoperative = 3,
            DeviceDisconnected = 4,
        }
        #endregion Former ENUM
        #endregion old_COR_attributes
    }
}
