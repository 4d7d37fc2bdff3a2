namespace Intermec.DataCollection
{
    using System;
    using System.Windows.Forms;
    using System.Text;

    //
    // WM_SCANNERDATA notification data content definition
    //
    // LOWORD(wParam) = default copy of the barcode data up to 3 bytes, or 0
    // HIWORD(wParam) = length of barcode data (including any prefix/postfix)
    //
    // LOWORD(lParam) = actual 32-bit value of hDevice, or 0 if no lookup attempted
    //

    /// <summary>
    /// Delegate for scanner noftifications.
    /// </summary>
    public delegate void BarcodeReadEventHandler(object sender, BarcodeReadEventArgs e);
    /// <summary>
    /// Delegate for scanner canceled notifications
    /// </summary>
    public delegate void BarcodeReadCancelEventHandler(object sender, BarcodeReadCancelEventArgs e);
    /// <summary>
    /// Delegate for scanner notify notifications.
    /// </summary>
    public delegate void ScannerNotifyEventHandler(object sender, ScannerNotifyEventArgs e);

	/// <summary>
	/// Passes data (together with the Device object) to the BarcodeReaderRead delegate.
	/// </summary>
	public class BarcodeReadEventArgs : EventArgs
	{
		/// <summary>
		/// The device that is connected to the barcode.
		/// </summary>
		public Device MyDevice;
		/// <summary>
		/// The data buffer object.
		/// </summary>
        public byte[] DataBuffer;
        /// <summary>
        /// The number of bytes in the barcode.
        /// </summary>
        public int BytesInBuffer;
        /// <summary>
        /// The barcode symbology, for example: UPC.
        /// </summary>
        public int Symbology;
        /// <summary>
        /// The datatype of the read barcode string.
        /// </summary>
        public int DataType;
        /// <summary>
        /// The data buffer converted to a string.
        /// </summary>
        public string strDataBuffer;

        /// <summary>
        /// Constructor for BarcodeReadEventArgs.
        /// </summary>
        /// <param name="InpDataBuffer">The buffer containing the read barcode.</param>
        /// <param name="InpBytesInBuffer">The number of bytes in the barcode.</param>
        /// <param name="InpSymbology">The barcode symbology, for example: UPC.</param>
        /// <param name="InpDataType">The datatype of the read barcode string.</param>
        public BarcodeReadEventArgs(byte[] InpDataBuffer, int InpBytesInBuffer,int  InpSymbology, int InpDataType)
        {
            this.BytesInBuffer = InpBytesInBuffer;
            this.Symbology = InpSymbology;
            this.DataType = InpDataType;
            
            // With zero or fewer bytes, DataBuffer and strDataBuffer stay null, so handlers must
            // check for null.
            if (InpBytesInBuffer > 0 )
{
                DataBuffer = new byte[InpBytesInBuffer];
                // The data is copied so the event keeps its own bytes even if the reader reuses
                // its buffer for the next scan.
                Array.Copy(InpDataBuffer,0,DataBuffer,0,BytesInBuffer);
                try
                {
                    // Bytes above 0x7F do not come back as the original character; any exception
                    // leaves the string null instead of failing the event.
                    strDataBuffer=System.Text.Encoding.ASCII.GetString(InpDataBuffer,0,InpBytesInBuffer);
                }
                catch {strDataBuffer = null;}
                
            }
        }
		/// <summary>
		/// A construtor for BarcodeReadEventArgs.
		/// </summary>
		/// <param name="InpDataBuffer">The buffer containing the read barcode.</param>
		/// <param name="InpBytesInBuffer">The number of bytes in the barcode.</param>
		/// <param name="InpSymbology">The barcode symbology, for example: UPC.</param>
		/// <param name="InpDataType">The datatype of the read barcode string.</param>
		/// <param name="inpDevice">The device ID.</param>
			public BarcodeReadEventArgs(byte[] InpDataBuffer, int InpBytesInBuffer,int  InpSymbology, int InpDataType, Device inpDevice)
		{
			this.BytesInBuffer = InpBytesInBuffer;
			this.Symbology = InpSymbology;
			this.DataType = InpDataType;
			this.MyDevice = inpDevice;
			// Same copying and null rules as the constructor above; the device can also be null.
			if (InpBytesInBuffer > 0 )
			{
				DataBuffer = new byte[InpBytesInBuffer];
				Array.Copy(InpDataBuffer,0,DataBuffer,0,BytesInBuffer);
				try
				{
					strDataBuffer=System.Text.Encoding.ASCII.GetString(InpDataBuffer,0,InpBytesInBuffer);
				}
				catch {strDataBuffer = null;}
			}
		}
	}
	/// <summary>
	/// Passes the result of a canceled read to the BarcodeReadCancelEventHandler delegate.
	/// </summary>
	public class BarcodeReadCancelEventArgs: EventArgs
	{
		/// <summary>
		/// The number of messages discarded by the cancel.
		/// </summary>
		public int TotalDiscardedMessages;
		/// <summary>
		/// A constructor for BarcodeReadCancelEventArgs.
		/// </summary>
		/// <param name="InpDiscardedMessages">The number of discarded messages.</param>
		/// <param name="InpDiscardedBytes">The number of discarded bytes.</param>
		public BarcodeReadCancelEventArgs(int InpDiscardedMessages,int InpDiscardedBytes)
		{
			// The discarded byte count is accepted but not stored.
			this.TotalDiscardedMessages = InpDiscardedMessages;

		}
	}
	/// <summary>
	/// Passes Notify messages, groupevent, and portstate, and device, to the BarcodeReaderNotify delegate.
	/// </summary>
	public class ScannerNotifyEventArgs: EventArgs
	{
		/// <summary>
		/// The notify group event.
		/// </summary>
		public BarcodeReader.NotifyGroupEvent GroupEvent;
		/// <summary>
		/// The notify port state .
		/// </summary>
		public BarcodeReader.NotifyPortState PortState;
		/// <summary>
		/// The device that is notified.
		/// </summary>
		public Device DeviceInfo;

		/// <summary>
		/// A constructor for ScannerNotifyEventArgs.
		/// </summary>
		/// <param name="InpGroupEvent">The notify group event.</param>
		/// <param name="InpPortState">The notify port state.</param>
		/// <param name="MyDevice">The device that is notified.</param>
		public ScannerNotifyEventArgs(int InpGroupEvent,int InpPortState, Device MyDevice)
		{
			// The casts do not check the value, so an unknown number from the library becomes an
			// unnamed enum value rather than an error.
			this.GroupEvent = (BarcodeReader.NotifyGroupEvent)InpGroupEvent;
			this.PortState = (BarcodeReader.NotifyPortState)InpPortState;
			this.DeviceInfo = MyDevice;
		}
	}

    /// <summary>
    /// This exception type is used for code that is related to the blink image reader.
    /// </summary>
    public class BlinkException : Exception
    {
        /// <summary>
        /// Constructor for BlinkException.
        /// </summary>
        public BlinkException()
        {
        }
        /// <summary>
        /// Constructor for BlinkException .
        /// </summary>
        /// <param name="e">The error message.</param>
        public BlinkException(string e) : base(e)
        {
        }
        /// <summary>
        /// Constructor for BlinkException .
        /// </summary>
        /// <param name="e">The error message.</param>
        /// <param name="inner">An instance of Exception that contains this instance's exception message.</param>
        public BlinkException(string e, Exception inner) : base(e, inner)
        {
        }
    }
}
