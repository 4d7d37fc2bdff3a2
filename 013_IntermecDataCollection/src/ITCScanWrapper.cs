/*
 * Declares the native entry points of ITCScan.DLL and the shared result handling that
 * BarcodeReader and Device use. A handle comes from ITCSCAN_Open2 or ITCSCAN_Open, and every other
 * call takes that handle as its first argument. Most results are assigned to hr.hResult, which
 * stores the code and throws a BarcodeReaderException for any negative value. The message for a
 * known code comes from a fixed table, and any other negative code gets a generic text with the
 * code in hex.
 */
namespace Intermec.DataCollection
{
    using System;
    using System.Runtime.InteropServices;
    using System.Text;

	/// <summary>
	/// Native entry points of the scanner library.
	/// </summary>
    internal class ITCScanWrapper
    {
        // Public functions
        [DllImport ("ITCScan.DLL")]
        public static extern Int32 ITCSCAN_Open (ref Int32 comHandle, String Device);

        /// <summary>
        /// Open2 also takes a window handle, so the library can post its scanner messages to the
        /// BarcodeReaderWndProc window; ADCInit falls back to ITCSCAN_Open when this entry point is
        /// absent and the call raises MissingMethodException.
        /// </summary>
        [DllImport ("ITCScan.DLL")]
        public static extern Int32 ITCSCAN_Open2 (ref Int32 comHandle, String Device, IntPtr hWnd);

        [DllImport ("ITCScan.DLL")]
        public static extern Int32 ITCSCAN_Close (Int32 comHandle);

        /// <summary>
        /// The caller's array must hold at least DataBufferSize bytes; BarcodeReader sizes
        /// BCDataBuffer from BCDataBufferSize, so the two always agree.
        /// </summary>
        [DllImport ("ITCScan.DLL")]
        public static extern Int32 ITCSCAN_OldRead(Int32 pHandle, Byte[] pDataBuffer, UInt32 DataBufferSize, ref UInt32 BytesReturned, Int32 Timeout, ref UInt32 iSymbology, ref UInt32 iDataType);

        [DllImport ("ITCScan.DLL")]
        public static extern Int32 ITCSCAN_CancelNetRead(Int32 pHandle, bool FlushBufferedData);
    
        /// <summary>
        /// The counts are written through raw pointers, so callers need an unsafe context and fixed
        /// or stack variables.
        /// </summary>
        [DllImport ("ITCScan.DLL")]
        unsafe public static extern Int32 ITCSCAN_CancelRead(Int32 pHandle, bool FlushBufferedData, Int32* BCTotalDiscardedMessages, Int32 * BCTotalDiscardedBytes);
    
        [DllImport ("ITCScan.DLL")]
        public static extern Int32 ITCSCAN_SetTriggerScanner(Int32 comHandle, bool On);

        [DllImport ("ITCScan.DLL")]
        public static extern Int32 ITCSCAN_SetScannerEnable(Int32 comHandle, Int32 On);

        [DllImport ("ITCScan.DLL")]
        public static extern Int32 ITCSCAN_GetScannerEnable(Int32 comHandle, ref Int32 On);

        [DllImport ("ITCScan.DLL")]
        public static extern Int32 ITCSCAN_SetScannerFilterGrid(Int32 comHandle, string pszGrid );

        /// <summary>
        /// length is passed by reference; both callers pass 255, matching the StringBuilder
        /// capacity they allocate.
        /// </summary>
        [DllImport ("ITCScan.DLL")]
        public static extern Int32 ITCSCAN_GetScannerFilterGrid(Int32 pHandle, StringBuilder lpDataGrid , ref Int32 length );

        /// <summary>
        /// Attribute is widened from the byte that SetAttribute receives; that method always sends
        /// a one-element array with Size 1.
        /// </summary>
        [DllImport ("ITCScan.DLL")]
        public static extern Int32 ITCSCAN_SetAttribute(Int32 comHandle, Int32 Attribute, Byte[] pData, Int32 Size);

        [DllImport ("ITCScan.DLL")]
        public static extern Int32 ITCSCAN_SetDataLED(Int32 pHandle, bool On);

        [DllImport ("ITCScan.DLL")]
        public static extern Int32 ITCSCAN_SetReadLED(Int32 pHandle, bool On);

        [DllImport ("ITCScan.DLL")]
        public static extern Int32 ITCSCAN_IssueBeep(int pHandle);

        /// <summary>
        /// This returns nothing, so its outcome never passes through hr and cannot throw.
        /// </summary>
        [DllImport ("ITCScan.DLL")]
        public static extern void ITCSCAN_GetErrorString (Int32 Hresult, StringBuilder lpPostamblestring );

        /// <summary>
        /// ADCInit calls this after BCDataBuffer is allocated, and Dispose calls
        /// ITCSCAN_WinStopReading before ITCSCAN_Close.
        /// </summary>
        [DllImport ("ITCScan.DLL")]
        public static extern Int32 ITCSCAN_WinAsyncRead(Int32 pHandle, IntPtr hWnd, UInt32 DataBufferSize);

        [DllImport ("ITCScan.DLL")]
        unsafe public static extern void GetScannedDataValues(Int32 pHandle, Int32 * BytesReturned, Int32 * iSymbology, Int32 * iDataType);

        [DllImport ("ITCScan.DLL")]
        unsafe public static extern void GetScannedDataValues2(IntPtr pHandle, Int32 *BytesReturned, Int32 *iSymbology, Int32 *iDataType,Byte [] pDataBuffer, Int32 *hDevice);

        [DllImport ("ITCScan.DLL")]
        unsafe public static extern void GetScannedDataBuffer(Int32 pHandle, void * pDataBuffer);
    
        [DllImport ("ITCScan.DLL")]
        unsafe public static extern void GetCanceledDataValues(Int32 pHandle, Int32 * TotalDiscardedBytes, Int32 * TotalDiscardedMessages);

        [DllImport ("ITCScan.DLL")]
        unsafe public static extern void GetNotificationValues(IntPtr pHandle, Int32 *GroupEvent, Int32 *PortState, Int32 *DeviceHandle,  Int32 * iPortID,
                                                               StringBuilder rgcFriendlyName, StringBuilder rgcDeviceType, StringBuilder rgcPortName);

        [DllImport ("ITCScan.DLL")]
        public static extern void ITCSCAN_WinStopReading(Int32 pHandle);

        [DllImport ("ITCScan.DLL")]
        public static extern void ITCSCAN_SetWaitEvent(Int32 pHandle);

        [DllImport ("ITCScan.DLL")]
        public static extern void ITCSCAN_SetAutoReadFlag(Int32 pHandle, bool AutoFlag);

        [DllImport ("ITCScan.DLL")]
        public static extern void ITCSCAN_SetContinuousReadFlag(Int32 pHandle, bool ContinuesScan);

        [DllImport ("ITCScan.DLL")]
        public static extern Int32 ITCSCAN_GetBarcodeMessage(Int32 pHandle, ref Int32 pMsgType, ref Int32 pMsgData);

        /// <summary>
        /// Device calls this before each per-device call, so that the following call applies to
        /// that device handle.
        /// </summary>
        [DllImport ("ITCScan.DLL")]
		public static extern Int32 ITCSCAN_SetActionOnNextDevice(Int32 pHandle, Int32 hDevice);
        
    }

	/// <summary>
	/// Keeps the last result code and throws a BarcodeReaderException for failure codes.
	/// </summary>
    internal class hr
    {
    
        /// <summary>
        /// Callers assign a result here instead of checking it; the assignment itself raises the
        /// exception.
        /// </summary>
        internal static int hResult
        {
            get { return _lasthResult; }
            set 
            { 
                _lasthResult = value; 
                // Zero and positive codes are stored without effect. For example, 0xFFFFFFFB reads
                // as -5 as an int, so it is negative and throws "Invalid FilterGrid string".
                if( _lasthResult < 0 )
                {
                    switch( _lasthResult )
                    {
                        case unchecked((int)0xC14E0000):
                            message = "Invalid scanner name";
                            break;
                        case unchecked((int)0xC1040036):
                            message = "Too many instances of BarcodeReader class";
                            break;
                        case unchecked((int)0xC104001B):
                            message = "Can't process request, insufficient response buffer size";
                            break;
                        case unchecked((int)0xC1560002):
                            message = "Valid DataLED not present";
                            break;
                        case unchecked((int)0xC1600004):
                            message = "Timeout for Barcode Reader";
                            break;
                        case unchecked((int)0x80004001):
                            message = "Not implemented";
                            break;
                        case unchecked((int)0xFFFFFFFB):
                            message = "Invalid FilterGrid string";
                            break;
                        // An unlisted code such as -1 produces a message ending in "FFFFFFFF".
                        default:
                            message = "Exception in Barcode COM wrapper hResult " + _lasthResult.ToString("X");
                            break;
                    }
				    // The code is stored before the throw, so the getter still returns the failing
				    // value afterwards. Codes that BarcodeReader assigns itself, such as the one
				    // for a null DeviceName, also throw here.
				    throw new BarcodeReaderException(_lasthResult, message);
                }
            }
        }
        /// <summary>
        /// Both fields are static, so every BarcodeReader and Device shares one last result and one
        /// message.
        /// </summary>
        static string message = null;
        static int _lasthResult = 0;
    }
   
	/// <summary>
	/// The exception thrown when the scanner library reports a failure.
	/// </summary>
    public class BarcodeReaderException : Exception
    {
        /// <summary>
        /// The code travels in the public hResult field, which callers can format in hex as the
        /// class example does.
        /// </summary>
        public BarcodeReaderException( int hResult, string Message ) : base( Message )
        {
           this.hResult = hResult;
        }
        public int hResult;
    }
}
