namespace Intermec.DataCollection
{   
	using System.Text;
	/// <summary>
	/// The Device object implements properties that apply to one single device connected to a port.
	/// </summary>
	public class Device
	{
		/// <summary>
		/// Several Device objects can share this one library handle; each call below first points
		/// that handle at _DeviceHandle, so the two must always be used together.
		/// </summary>
		private int _MyComHandle;	
		private int _DeviceHandle ;
		private int _iPortID;
		private string _FriendlyName;	
		private string _DeviceType;
		private string _PortName;
        internal bool _Online;
		internal bool _Trigger;
		internal bool _ContinuesScan;
		
		/// <summary>
		/// Default constructor for Device class.
		/// </summary>
		/// <param name="MyComHandle">The com instance that the device is connected to.</param>
		/// <param name="DHandle">The device handle for the device.</param>
		/// <param name="PortID">The name of the port.</param>
		/// <param name="fname">The friendly name of the device.</param>
		/// <param name="devtype">The name of the device type.</param>
		/// <param name="Portname">The classname of the device.</param>
		public Device(int MyComHandle, int DHandle, int PortID, string fname, string devtype, string Portname)
		{
			this._MyComHandle = MyComHandle;
			this._iPortID = PortID;
			this._DeviceHandle = DHandle;
			this._FriendlyName = fname;
			this._DeviceType = devtype;
			this._PortName = Portname;
			// A new Device is taken to be connected; only code outside this class flips the
			// internal _Online, _Trigger and _ContinuesScan fields.
			this._Online = true;
            this._ContinuesScan = false;

		}

		/// <summary>
		/// Gets the Filter grid. When a symbology is set, the grid will contain values similar to these examples:
		/// On - '0.1'
		/// Off - '0.0'
		/// Custom Length - '0.1&Length = ## &Length = ## '
		/// Read Until Checksum - '0.1(&Checksum  &Reject Checksum)'
		/// Ignore Checksum - '0.1(&Reject Checksum)'
		/// Check Digit, - '2.1(&Checksum A = # &Checksum B = #'
		/// Read Until Checksum, - '2.1(&Checksum A = # &Checksum B = # &Checksum  &Check hash and sum hash)'
		/// Ignore Checksum, - '2.1(&Checksum A = # &Checksum B = # &Reject Checksum)'
		/// Read Until Checksum - '2.1(&Checksum A = # &Checksum B = # &Length = ## &Checksum  &Reject Checksum)'
		/// Ignore Checksum - '2.1(&Checksum A = # &Checksum B = # &Length = ## &Reject Checksum)'
		/// all - '0.1(&Length = ## &Checksum  &Reject Checksum)( *6 Code 39'
		/// </summary>
		/// <remarks>Use ITCSCAN_SetScannerFilterGrid() to set the string.</remarks>
		public string FilterGrid
		{
			set 
			{ 
				// First set next device to device
				hr.hResult = ITCScanWrapper.ITCSCAN_SetActionOnNextDevice(_MyComHandle, _DeviceHandle); 
				// This must follow the redirect call above, or the grid goes to whichever device
				// the shared handle last pointed at.
				hr.hResult = ITCScanWrapper.ITCSCAN_SetScannerFilterGrid(_MyComHandle, value ); 
			}
			get
			{
				// The buffer holds 255 characters; the value is passed by ref, so the library may
				// write back a different length, and a longer grid is either cut short or fails
				// through hr.
				int BUFSIZE = 255;
                StringBuilder sbFilteGrid = new StringBuilder(BUFSIZE);
				// First set next device to device
				hr.hResult = ITCScanWrapper.ITCSCAN_SetActionOnNextDevice(_MyComHandle, _DeviceHandle);
				// A failure code thrown by hr on the redirect call stops the read, so no grid from
				// the wrong device is returned.
				hr.hResult = ITCScanWrapper.ITCSCAN_GetScannerFilterGrid(_MyComHandle, sbFilteGrid, ref BUFSIZE);
				return sbFilteGrid.ToString();
			}
		}
		/// <summary>
		/// Gets or sets a value indicating whether the scanner device is enabled for scanning.
		/// </summary>
		/// <value>If true, then the scanner device is enabled for scanning. The default is false.</value>
		/// <remarks>Use this property instead of the TriggerScanner property to be able to trigger several scanners independently.</remarks>
		public bool ScannerEnable 
		{
			set {
				int iValue;
				// First set next device to device
				hr.hResult = ITCScanWrapper.ITCSCAN_SetActionOnNextDevice(_MyComHandle, _DeviceHandle);

				// The native call takes an integer flag, 1 for on and 0 for off, rather than a
				// bool.
				if(value == true)
					iValue = 1;
				else
					iValue = 0;
				hr.hResult = ITCScanWrapper.ITCSCAN_SetScannerEnable(_MyComHandle, iValue); 
			}
			
			get { 
				int iValue = 0;
				// First set next device to device
				hr.hResult = ITCScanWrapper.ITCSCAN_SetActionOnNextDevice(_MyComHandle, _DeviceHandle);
				hr.hResult = ITCScanWrapper.ITCSCAN_GetScannerEnable(_MyComHandle, ref iValue );
				// Any nonzero value from the library counts as enabled, not only 1.
				if(iValue != 0)
					return true;
				else
					return false;
			}
		}
		/// <summary>
		/// Gets or sets a value indicating whether  the trigger is set for continuous scan.
		/// </summary>
		/// <value> The default is false (not set to continuous scan).</value>
		public bool ContinuesScan
		{
			set
			{
				// The flag is stored before triggering, so it keeps the new value even if the
				// trigger call throws.
				_ContinuesScan = value;
				// Setting continuous scan also starts or stops the trigger through TriggerScanner,
				// so it redirects to this device as well.
				TriggerScanner = value;
			}
			get
			{
				return _ContinuesScan;
			}
		}
		/// <summary>
		/// Gets or sets a value indicating whether the scanner is triggered manually.
		/// </summary>
		/// <value>If true, triggers the scanner, setting the data type received in the BarcodeReader buffer as Barcode data.
		/// If false, no command is sent.</value>
		public bool TriggerScanner
		{
			set { 
				// First set next device to device
				hr.hResult = ITCScanWrapper.ITCSCAN_SetActionOnNextDevice(_MyComHandle, _DeviceHandle); 
				hr.hResult = ITCScanWrapper.ITCSCAN_SetTriggerScanner(_MyComHandle, value); 
				// _Trigger is set only after both native calls succeed; the getter returns this
				// cached value and never asks the device.
				this._Trigger = value;
			}
			get { 
				return _Trigger; }
		}
		/// <summary>
		/// Sets the read success and read status indication LEDs of the keyboard.
		/// </summary>
		/// <value>If true, the led on the device flashes, if false it doesn't.</value>
		public bool ReadLED
		{
			set { 
				// First set next device to device
				hr.hResult = ITCScanWrapper.ITCSCAN_SetActionOnNextDevice(_MyComHandle, _DeviceHandle); 
				// This property is write-only; the LED state cannot be read back.
				hr.hResult = ITCScanWrapper.ITCSCAN_SetReadLED(_MyComHandle, value); }
		}
		/// <summary>
		/// Gets a value indicating whether the device is connected
		/// </summary>
		/// <value>True if connected false if not.</value>
		public bool Online { get { return this._Online; } }
		/// <summary>
		/// Gets the ID of the port connected to the device.
		/// </summary>
		/// <value>The PortID.</value>
		public int PortID { get { return this._iPortID; } }
		/// <summary>
		/// Gets the Device handle that identifies a specific physical device.
		/// </summary>
		/// <value>The device handle.</value>
		public int DeviceHandle  { get { return this._DeviceHandle ; } }
		/// <summary>
		/// Gets the type of the device.
		/// </summary>
		/// <value>The device type.</value>
		public string DeviceType { get { return this._DeviceType; } }
		/// <summary>
		/// Gets the user friendly device name.
		/// </summary>
		/// <value>The device name.</value>
		public string FriendlyName { get { return this._FriendlyName; } }
		/// <summary>
		/// Gets the formal device driver name.
		/// </summary>
		/// <value>The port name.</value>
		public string PortName { get { return this._PortName; } }

	}
}
