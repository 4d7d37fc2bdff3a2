using System;

namespace Intermec.Communication.Bluetooth
{
	/// <summary>
	/// Summary description for DeviceUtilityException.
	/// </summary>
	public class DeviceUtilityException: Exception
	{
		/// <summary>
		/// Each member identifies the public DeviceUtility method that raised the exception.
		/// </summary>
		public enum MethodName
		{
			ControlPanel,
			AddDevice,
			AutoSelectDevice,
			BondWithDevice,
			CheckDevice,
			Close,
			DiscoverDevices,
			GetDefaultDevice,
			GetDevices,
			GetDeviceProperty,
			GetDeviceSubtypes,
			GetDeviceTypes,
			GetDiscoveredDevices,
			Initialize,
			IsBondWithDeviceNeeded,
			ReadDeviceProperties,
			RemoveDevice,
			SaveChanges,
			SendDeviceProperties,
			SetActiveDevice,
			SetDefaultDevice,
			SetDeviceProperty,
			TestDevice,
		}
		 public int ErrorCode;
		 public MethodName Method;
		 public Exception InnerException;
		 public String Message;
		 public DeviceUtilityException(int errorCode, Exception innerException, MethodName method)
			 // An error code of 0 means the failure came from a managed exception and not from a
			 // native error, so no code is put in the message. For example, a native error code
			 // of 87 produces the message "DeviceUtilityNativeErrorCode 87".
			 : base(errorCode == 0 ? "DeviceUtilityException" : "DeviceUtilityNativeErrorCode " + errorCode.ToString(), innerException)
		 {
			 this.Message = base.Message;
			this.ErrorCode = errorCode;
			this.Method = method;
			this.InnerException = innerException;
		 }
	}
}
