using System;
using System.Runtime.InteropServices;


namespace Intermec.Communication.WLAN
{
	/// <summary>
	/// Static P/Invoke wrappers over 80211api.dll. Each call returns one of the ERR_ constants, and
	/// a status value comes back through an out parameter or a caller-supplied byte buffer.
	/// </summary>
	public class WLAN80211api
	{
		/// <summary>
		/// Values shared with the native library. They are matched by number, so changing one
		/// breaks the mapping.
		/// </summary>
		public class CONST
		{
			// General Constant
			public const int MAC_ADDR_LEN	 = 6;
			/// <summary>
			/// Buffer sizes in bytes, for arrays passed to the Get calls. The calls take no length
			/// argument, so the array must already be big enough for whatever the library writes.
			/// </summary>
			public const int SSID_LEN	 = 32;
			public const int MAX_NDIS_DEVICE_NAME_LEN = 256;
		    

			/**
			*  Error Values Returned to Applications
			*/
			public const uint ERR_SUCCESS							= 0x00000000; // All of the calls that return a uint returns this on success
			/// <summary>
			/// All failures have the 0xC prefix. Compare results against these names rather than
			/// testing for nonzero or counting in order.
			/// </summary>
			public const uint ERR_ON_CREATE_FILE					= 0xC0000001; // Failed to connect to the driver. CreateFile call failed
			public const uint ERR_ON_OPEN_DEVICE					= 0xC0000002; // CE's OpenDevice() returned INVALID_HANDLE_VALUE
			public const uint ERR_CONNECT_FAILED					= 0xC0000003; // DeviceIoControl Call Failed, Radio Connect / Disconnect failed
			public const uint ERR_QUERY_FAILED						= 0xC0000004; // Query Failed - DeviceIoControl call failed
			public const uint ERR_FUNCTION_DEPRECIATED				= 0xC0000005; // Call has been depreciated
			public const uint ERR_ZERO_CONFIG_ENABLED				= 0xC0000006; // When Zero Configuration is enabled variouse calls cannot be made
			public const uint ERR_ZERO_CONFIG_CHANGE_FAILED			= 0xC0000007; // Zero Configuration utility could not be enabled/disabled
			public const uint ERR_CANT_SET_WHILE_ZERO_CONFIG_ENABLED= 0xC0000008; // Set Call cannot be made while Zero Config is enabled
			public const uint ERR_NOT_IMPLEMENTED					= 0xC0000009; // Call has not been implemented
			/// <summary>
			/// The values are hex, so 0xC0000010 comes right after 0xC0000009 and 0xC000000A
			/// through 0xC000000F are not assigned.
			/// </summary>
			public const uint ERR_CANT_SET_WHILE_ZERO_CONFIG_DISABLED=0xC0000010;// Set Call cannot be made while Zero Config is disabled
			public const uint ERR_SCANLIST_EXHAUSTED				= 0xC0000011; // Zero Config Scanlist exhausted, Profile not found
			public const uint ERR_SUPPLICANT						= 0xC0000012; // Supplicant error
			public const uint ERR_SERVICE_MANAGER_FAILURE			= 0xC0000013; // Service Manager Failure
			public const uint ERR_SERVICE_OPEN_FAILURE				= 0xC0000014; // Could not open service manager
			public const uint ERR_SERVICE_CONTROL_FAILURE			= 0xC0000015; // Could not control service
			public const uint ERR_CANNOT_LOCATE_802_PM				= 0xC0000016; // Profile Manager could not be located
			public const uint ERR_CANNOT_FIND_802_PM_EXPORTS		= 0xC0000017; // Profile Manager exports not found
			public const uint ERR_COULD_NOT_SET_ACTIVE_PROFILE		= 0xC0000018; // Profile Manager active profiles were not set
			public const uint ERR_DATA_ACQ_FAILED					= 0xC0000019; // Failed to retrieve data
			public const uint ERR_ERROR_SUCCESS_INVALID_DATA		= 0xC0000020; // NDIS returned Success but Data from NDIS is invalid
			public const uint ERR_FAILED_NDIS_BIND_WAIT				= 0xC0000021; // do not attempt to disconnect or sleep your thread without verifying that the NDIS device corresponding to the device_name specified at Connect is bound.
			public const uint ERR_DEVICE_ENUM_TERM_ABNORMAL			= 0xC0000022; // Device enumeration was terminated before enumerating handle given.
			public const uint ERR_SERVICE_CTL_FAILURE				= 0xC0000023; // Service Manager Failure may be a time out.
	    
			// NDIS Radio Constants - See Ndis*.h files for values

			// Most of the NDIS constants were available, what is not are listed here   
   
			/*
			*  Network Mode
			*/
			public const int NDIS_NET_MODE_IBSS				= 0;		// 802.11 ad hoc network (peer-to-peer)
			/// <summary>
			/// Groups reuse the same small integers. For example, 0 means IBSS here, ASSOCIATED in
			/// the association group and OPEN for auth mode, so read each value against the call
			/// that returned it.
			/// </summary>
			public const int NDIS_NET_MODE_ESS				= 1;		// 802.11 network.
			public const int NDIS_NET_AUTO_UNKNOWN				= 2;		// 802.11 network mode is unknown.

			/// <summary>
			/// Two different names here both mean an unknown mode: AUTO_UNKNOWN is 2 and
			/// MODE_UNKNOWN is 3.
			/// </summary>
			public const int NDIS_NET_MODE_UNKNOWN				= 3;		// 802.11 network mode is unknown.

			/*
			*  Network Type
			*/
			public const int NDIS_NET_TYPE_OFDM_5G				= 4;		// 5 GHz OFDM - 802.11a
			public const int NDIS_NET_TYPE_OFDM_2_4G			= 5;		// 2.4GHz OFDM - 802.11g
	    
			/*
			*  Association
			*/
			public const int NDIS_RADIO_ASSOCIATED			= 0;		// device associated with Access Point
			public const int NDIS_RADIO_SCANNING			= 1;		// device not associated with Access Point

			/*
			*  Wireless Encryption
			*/
			public const int NDIS_ENCRYPTION_1_ENABLED		= 0;
			public const int NDIS_ENCRYPTION_DISABLED		= 1;
			public const int NDIS_ENCRYPTION_NOT_SUPPORTED		= 2;
			public const int NDIS_ENCRYPTION_1_KEY_ABSENT		= 3;
			public const int NDIS_ENCRYPTION_2_ENABLED		= 4;
			public const int NDIS_ENCRYPTION_2_KEY_ABSENT		= 5;
			public const int NDIS_ENCRYPTION_3_ENABLED		= 6;
			public const int NDIS_ENCRYPTION_3_KEY_ABSENT		= 7;

			/*
			*  Authorization Mode (WPA or CCKM)
			*/
			public const int NDIS_RADIO_AUTH_MODE_OPEN			= 0;	
			public const int NDIS_RADIO_AUTH_MODE_SHARED			= 1;	
			public const int NDIS_RADIO_AUTH_MODE_AUTO			= 2;	
			public const int NDIS_RADIO_AUTH_MODE_ERROR			= 3;	
			public const int NDIS_RADIO_AUTH_MODE_WPA			= 4;	
			public const int NDIS_RADIO_AUTH_MODE_WPA_PSK		= 5;	
			public const int NDIS_RADIO_AUTH_MODE_WPA_NONE		= 6;	
			public const int NDIS_RADIO_AUTH_MODE_WPA2			= 7;	
			public const int NDIS_RADIO_AUTH_MODE_WPA2_PSK		= 8;

			/*
			*  Power Management Mode
			*/
			public const int NDIS_RADIO_POWER_MODE_CAM			= 0;	// Constantly Awake
			public const int NDIS_RADIO_POWER_MODE_PSP			= 1;	// Power Save on
			public const int NDIS_RADIO_POWER_UNKNOWN			= 2;	
			public const int NDIS_RADIO_POWER_AUTO				= 3;	// Automatically determine power save
			public const int NDIS_RADIO_POWER_MODE_FAST_PSP		= 4;	// Power save on - managed by lower level device driver
		}

		/**
      *  Function Declarations
      */

		// Radio power

		[DllImport("80211api.dll")]
		public static extern uint RadioConnect();
		/// <summary>
		/// Use ERR_SUCCESS to test the result of these calls. A nonzero value is an error code, not
		/// a count.
		/// </summary>
		[DllImport("80211api.dll")]
		public static extern uint RadioDisconnect();

		// Radio configuration

		[DllImport("80211api.dll")]
		public static extern uint GetAssociationStatus(out int ulStatus);
		/// <summary>
		/// The out value means something only if the call returns ERR_SUCCESS. Check that first.
		/// </summary>
		[DllImport("80211api.dll")]
		public static extern uint GetAuthenticationMode(out int ulAuthMode);
		/// <summary>
		/// A byte[] is blittable, so the marshaller pins it and native writes land directly in the
		/// managed array without an [Out] attribute. Allocate at least MAC_ADDR_LEN bytes.
		/// </summary>
		[DllImport("80211api.dll")] 
		public static extern uint GetBSSID(byte[] tszBSSID);
		[DllImport("80211api.dll")]
		public static extern uint GetLinkSpeed(out int nSpeed);
		/// <summary>
		/// Allocate at least MAC_ADDR_LEN bytes.
		/// </summary>
		[DllImport("80211api.dll")] 
		public static extern uint GetMac(byte[] tszMacAddr);
		[DllImport("80211api.dll")]
		public static extern uint GetNetworkMode(out int ulNetworkMode);
		/// <summary>
		/// Allocate at least SSID_LEN bytes, or more if the native side appends a terminator.
		/// </summary>
		[DllImport("80211api.dll")] 
		public static extern uint GetSSID(byte[] tszSsid);
		[DllImport("80211api.dll")]
		public static extern uint GetPowerMode(out int ulPowerMode);
		[DllImport("80211api.dll")]
		public static extern uint GetRSSI(out int ulRssi);
		[DllImport("80211api.dll")] 
		public static extern uint GetTXPower(out int ulTxPower);
		[DllImport("80211api.dll")]
		public static extern uint GetWepStatus(out int ulWepStatus);

		// IP stack

		[DllImport("80211api.dll")] 
		public static extern uint GetRadioIpAddress(byte[] tszRadioIpAddress);
		/// <summary>
		/// The result is declared as uint like the other calls, but its meaning is not given by the
		/// ERR_ constants shown here.
		/// </summary>
		[DllImport("80211api.dll")] 
		public static extern uint isDHCPEnabled();
		/// <summary>
		/// The buffer has no size parameter. MAX_NDIS_DEVICE_NAME_LEN (256) is the size constant
		/// defined for device names.
		/// </summary>
		[DllImport("80211api.dll")] 
		public static extern uint GetCurrentDriverName(byte[] tszDriverName);
	}
}
