using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Text;

namespace Intermec.Communication.Bluetooth
{
	///<summary>
	///class <c>DeviceUtility</c> defines a set of methods for configuring Bluetooth devices
	///</summary>
	public class DeviceUtility:Component
	{
		/// <summary>Bluetooth Device Property Names</summary>
		/// <value>Bluetooth Device Application can use these properties to manage Bluetooth<br></br>
		///DeviceUtility.PropertyName.Protocol = 0 : <br></br>
		///DeviceUtility.PropertyName.DeviceAddress = 1 : <br></br>
		///DeviceUtility.PropertyName.Discoverable = 2 : <br></br>
		///DeviceUtility.PropertyName.Bondable = 3 : <br></br>
		///DeviceUtility.PropertyName.Authentication = 4 : <br></br>
		///DeviceUtility.PropertyName.Encryption = 5 : <br></br>
		///DeviceUtility.PropertyName.Passkey = 6 : <br></br>
		///DeviceUtility.PropertyName.NewPasskey = 7 : <br></br>
		///DeviceUtility.PropertyName.NewDeviceName = 8 : <br></br>
		/// </value>
		public enum PropertyName
		{
			/// <summary>Protocol Name</summary>
			Protocol = 0,
			/// <summary> Device Address </summary>
			DeviceAddress =1,
			/// <summary> Device Discoverable </summary>
			Discoverable = 2,
			/// <summary> Device Bondable </summary>
			Bondable = 3,
			/// <summary> Device Authentication  </summary>
			Authentication = 4,
			/// <summary> Device Encryption </summary>
			Encryption = 5,
			/// <summary> Device Passkey </summary>
			Passkey = 6,
			/// <summary> Device New Passkey </summary>
			NewPasskey = 7,
			/// <summary> Device New Devicename </summary>
			NewDeviceName = 8,
		}
		/// <summary>
		/// This is the capacity, in characters, of every output StringBuilder and the cch value
		/// passed with it. The two must stay equal.
		/// </summary>
		private const uint BUFFER_LENGTH = 512;

		/// <summary>
		/// On Windows CE, CharSet.Auto marshals the strings as Unicode.
		/// </summary>
		[DllImport("Pswdm0cCPL.dll", EntryPoint = "ITC_DeviceUtility", SetLastError = true, CharSet = CharSet.Auto)]
		private static extern Int32  DeviceUtilityWrapper(String szCmdLine); 
		[DllImport("pswdm0cdll.dll", EntryPoint = "ITC_AddDevice", SetLastError = true, CharSet = CharSet.Auto)]
		private static extern Int32  AddDeviceWrapper(String szDeviceType, String szDeviceSubType, String szDeviceName); 
		[DllImport("pswdm0cdll.dll", EntryPoint = "ITC_AutoSelectDevice", SetLastError = true, CharSet = CharSet.Auto)]
		private static extern Int32  AutoSelectDeviceWrapper(String szDeviceType, String szDeviceSubType);
		[DllImport("pswdm0cdll.dll", EntryPoint = "ITC_BondWithDevice", SetLastError = true, CharSet = CharSet.Auto)]
		private static extern Int32	 BondWithDeviceWrapper(string szDeviceName);
		[DllImport("pswdm0cdll.dll", EntryPoint = "ITC_CheckDevice", SetLastError = true, CharSet = CharSet.Auto)]
		private static extern Int32	 CheckDeviceWrapper(string szDeviceName);
		[DllImport("pswdm0cdll.dll", EntryPoint = "ITC_CloseDeviceUtility", SetLastError = true)]
		private static extern Int32	 CloseDeviceUtilityWrapper();
		[DllImport("pswdm0cdll.dll", EntryPoint = "ITC_DiscoverDevices", SetLastError = true, CharSet = CharSet.Auto)]
		private static extern Int32  DiscoverDevicesWrapper(String szDeviceType,String szDeviceSubtype,String lpDiscoveryComplete, int lParam);
		[DllImport("pswdm0cdll.dll", EntryPoint = "ITC_GetDefaultDevice", SetLastError = true, CharSet = CharSet.Auto)]
		private static extern Int32  GetDefaultDeviceWrapper(String szDeviceType, String szDeviceSubType, StringBuilder szDeviceName, UInt32 cchBufferSize);
		[DllImport("pswdm0cdll.dll", EntryPoint = "ITC_GetDevice", SetLastError = true, CharSet = CharSet.Auto)]
		private static extern Int32  GetDeviceWrapper(String szDeviceType, String szDeviceSubType, StringBuilder szDeviceName, UInt32 cchBufferSize, Int32 bFirst);
		[DllImport("pswdm0cdll.dll", EntryPoint = "ITC_GetDeviceProperty", SetLastError = true, CharSet = CharSet.Auto)]
		private static extern Int32  GetDevicePropertyWrapper(String szDeviceName, String szPropertyName, StringBuilder szPropertyValue, UInt32 cchValueSize);
		[DllImport("pswdm0cdll.dll", EntryPoint = "ITC_GetDeviceSubtype", SetLastError = true, CharSet = CharSet.Auto)]
		private static extern Int32  GetDeviceSubtypeWrapper(String szDeviceType, StringBuilder szDeviceSubType, UInt32 cchBufferSize, Int32 bFirst);
		[DllImport("pswdm0cdll.dll", EntryPoint = "ITC_GetDeviceType", SetLastError = true, CharSet = CharSet.Auto)]
		private static extern Int32  GetDeviceTypeWrapper(StringBuilder szDeviceType, UInt32 cchBufferSize, Int32 bFirst);
		[DllImport("pswdm0cdll.dll", EntryPoint = "ITC_GetDiscoveredDevice", SetLastError = true, CharSet = CharSet.Auto)]
		private static extern Int32  GetDiscoveredDeviceWrapper(StringBuilder szDeviceName, UInt32 cchBufferSize, Int32 bFirst);
		[DllImport("pswdm0cdll.dll", EntryPoint = "ITC_InitializeDeviceUtility", SetLastError = true, CharSet = CharSet.Auto)]
		private static extern Int32  InitializeDeviceUtilityWrapper(String szXmlFileName);
		[DllImport("pswdm0cdll.dll", EntryPoint = "ITC_IsBondWithDeviceNeeded", SetLastError = true, CharSet = CharSet.Auto)]
		private static extern Int32  IsBondWithDeviceNeededWrapper(String szDeviceName);
		[DllImport("pswdm0cdll.dll", EntryPoint = "ITC_ReadDeviceProperties", SetLastError = true, CharSet = CharSet.Auto)]
		private static extern Int32  ReadDevicePropertiesWrapper(String szDeviceName);
		[DllImport("pswdm0cdll.dll", EntryPoint = "ITC_RemoveDevice", SetLastError = true, CharSet = CharSet.Auto)]
		private static extern Int32  RemoveDeviceWrapper(String szDeviceType, String szDeviceSubType, String szDeviceName);
		[DllImport("pswdm0cdll.dll", EntryPoint = "ITC_SaveDeviceUtilityChanges", SetLastError = true)]
		private static extern Int32  SaveDeviceUtilityChangesWrapper();
		[DllImport("pswdm0cdll.dll", EntryPoint = "ITC_SendDeviceProperties", SetLastError = true, CharSet = CharSet.Auto)]
		private static extern Int32  SendDevicePropertiesWrapper(String szDeviceName);
		[DllImport("pswdm0cdll.dll", EntryPoint = "ITC_SetActiveDevice", SetLastError = true, CharSet = CharSet.Auto)]
		private static extern Int32  SetActiveDeviceWrapper(String szDeviceType, String szDeviceSubType, String szDeviceName);
		[DllImport("pswdm0cdll.dll", EntryPoint = "ITC_SetDefaultDevice", SetLastError = true, CharSet = CharSet.Auto)]
		private static extern Int32  SetDefaultDeviceWrapper(String szDeviceType, String szDeviceSubType, String szDeviceName);
		[DllImport("pswdm0cdll.dll", EntryPoint = "ITC_SetDeviceProperty", SetLastError = true, CharSet = CharSet.Auto)]
		private static extern Int32  SetDevicePropertyWrapper(String szDeviceName, String szPropertyName, String szPropertyValue);
		[DllImport("pswdm0cdll.dll", EntryPoint = "ITC_TestDevice", SetLastError = true, CharSet = CharSet.Auto)]
		private static extern Int32  TestDeviceWrapper(String szDeviceType, String szDeviceSubType, String szDeviceName);

		#region Public Methods
		/// <summary>Use this method to start the Bluetooth device control panel</summary>
		/// <param name="szCmdLine">Cpl Command Line arguments</param>
		/// <permission cref="Intermec.Communication.Bluetooth.BluetoothPermission"> to access Device Bluetooth Control Panel</permission>
		/// <overloads>
		/// <para>Use this method to start the Bluetooth device</para>
		/// <para>control panel</para>
		/// </overloads>
		public static void ControlPanel(String szCmdLine)
		{
			Int32	retval = 0; 
			Exception	apiEx = null;

			try 
			{ 
				// This call enters a different DLL from the other wrappers. It is static and does
				// not need Initialize first.
				retval = DeviceUtilityWrapper(szCmdLine);
			} 
			catch(Exception ex) 
			{
				apiEx = ex; 
			}
			finally
			{ 
				ErrorHandler(retval, apiEx, DeviceUtilityException.MethodName.ControlPanel);
			} 
		}
	
		/// <summary>Use this method to add a Bluetooth device to the Bluetooth subsystem device list</summary>
		/// <param name="szDeviceType">Device type </param>
		/// <param name="szDeviceSubType">Device Subtype</param>
		/// <param name="szDeviceName">Device Name</param>
		/// <permission cref="Intermec.Communication.Bluetooth.BluetoothPermission"> to access Device Bluetooth Controlpanel</permission>
		/// <overloads>
		/// <para>Use this method to add a Bluetooth device to the</para>
		/// <para>Bluetooth subsystem device list</para>
		/// </overloads>
		public void AddDevice(String szDeviceType, String szDeviceSubType, String szDeviceName)
		{
			Int32	retval = 0; 
			Exception	apiEx = null;

			try 
			{ 
				retval = AddDeviceWrapper(szDeviceType, szDeviceSubType, szDeviceName);
			} 
			catch(Exception ex) 
			{
				apiEx = ex; 
			}
			finally
			{ 
				ErrorHandler(retval, apiEx, DeviceUtilityException.MethodName.AddDevice);
			} 
		}

		/// <summary>Use this method to configure and assign a default device meeting the Bluetooth type and subtype parameters </summary>
		/// <param name="szDeviceType">Device Type</param>
		/// <param name="szDeviceSubType"> Device SubType</param>
		/// <permission cref="Intermec.Communication.Bluetooth.BluetoothPermission"> to access Device Bluetooth</permission>
		/// <overloads>
		/// <para>Use this method to configure and assign a default device meeting the</para>
		/// <para>Bluetooth type and subtype parameters</para>
		/// </overloads>
		public void AutoSelectDevice(String szDeviceType, String szDeviceSubType)
		{
			Int32	retval = 0; 
			Exception	apiEx = null;

			try 
			{ 
				retval = AutoSelectDeviceWrapper(szDeviceType, szDeviceSubType);
			} 
			catch(Exception ex) 
			{
				apiEx = ex; 
			}
			finally
			{ 
				ErrorHandler(retval, apiEx, DeviceUtilityException.MethodName.AutoSelectDevice);
			} 
		}
		
		/// <summary> Use this method to temporarily store the bonding state and the passkey<br></br>
		/// of a Bluetooth device. If the device is not marked as bondable and UI<br></br>
		/// is disabled, then bondWithDevice fails</summary>
		/// <permission cref="Intermec.Communication.Bluetooth.BluetoothPermission"> to access Device Bluetooth control panel</permission>
		/// <param name="szDeviceName">Device Name</param>
		public void BondWithDevice(string szDeviceName)
		{
			Int32	retval = 0; 
			Exception	apiEx = null;

			try 
			{ 
				retval = BondWithDeviceWrapper(szDeviceName);
			} 
			catch(Exception ex) 
			{
				apiEx = ex; 
			}
			finally
			{ 
				ErrorHandler(retval, apiEx, DeviceUtilityException.MethodName.BondWithDevice);
			} 
		}

		/// <summary>Use this method to run a set of tests that check an existing device for manually set properties that are unsupported or incompatible with the device type and subtype.</summary>
		/// <permission cref="Intermec.Communication.Bluetooth.BluetoothPermission"> to access Device Bluetooth control panel</permission>
		/// <param name="szDeviceName">Device Name</param>
		public void CheckDevice(string szDeviceName)
		{
			Int32	retval = 0; 
			Exception	apiEx = null;

			try 
			{ 
				retval = CheckDeviceWrapper(szDeviceName);
			} 
			catch(Exception ex) 
			{
				apiEx = ex; 
			}
			finally
			{ 
				ErrorHandler(retval, apiEx, DeviceUtilityException.MethodName.CheckDevice);
			} 
		}

		/// <summary> Use this method to stop all tasks running in the Device Utility DLL and clean up the resources that were used by it. The DeviceUtility object must be reinitialized to access any methods.</summary>
		/// <permission cref="Intermec.Communication.Bluetooth.BluetoothPermission"> to access Device Bluetooth control panel</permission>
		public void Close()
		{
			Int32	retval = 0; 
			Exception	apiEx = null;

			try 
			{ 
				// After this call, the object must be initialized again before any other method is
				// used.
				retval = CloseDeviceUtilityWrapper();
			} 
			catch(Exception ex) 
			{
				apiEx = ex; 
			}
			finally
			{ 
				ErrorHandler(retval, apiEx, DeviceUtilityException.MethodName.Close);
			} 
		}

		

		/// <summary> Use this method to locate remote Bluetooth devices within range of the device that issues the method. You can limit discovery by device type, subtype, or both.</summary>
		/// <permission cref="Intermec.Communication.Bluetooth.BluetoothPermission"> to access Device Bluetooth control panel</permission>
		/// <param name="szDeviceType">Device Type</param>
		/// <param name="szDeviceSubtype">Device SubType</param>
		public void DiscoverDevices(string szDeviceType, string szDeviceSubtype)
		{
			Int32	retval = 0; 
			Exception	apiEx = null;

			try 
			{ 
				// No completion callback or lParam is supplied. The discovered names are read
				// afterwards through GetDiscoveredDevices.
				retval = DiscoverDevicesWrapper(szDeviceType, szDeviceSubtype, null, 0);
			} 
			catch(Exception ex) 
			{
				apiEx = ex; 
			}
			finally
			{ 
				ErrorHandler(retval, apiEx, DeviceUtilityException.MethodName.DiscoverDevices);
			}
		}
		
		/// <summary>Use this method to retrieve the name of the currently configured default Bluetooth device</summary>
		/// <permission cref="Intermec.Communication.Bluetooth.BluetoothPermission"> to access Device Bluetooth control panel</permission>
		/// <param name="szDeviceType">Device Type </param>
		/// <param name="szDeviceSubType"> Device Subtype </param>
		/// <returns> Default device </returns>
		/// <overloads>
		/// <para>Use this method to retrieve the name of the currently configured default </para>
		/// <para>Bluetooth device</para>
		/// </overloads>
		public string GetDefaultDevice(string szDeviceType, string szDeviceSubType)
		{
			Int32	retval = 0; 
			Exception	apiEx = null;
			StringBuilder szDeviceName = new StringBuilder((int)DeviceUtility.BUFFER_LENGTH);

			try 
			{ 
				// The capacity is passed in characters and matches the StringBuilder capacity of
				// 512. The native side must not write more than this.
				retval = GetDefaultDeviceWrapper(szDeviceType, szDeviceSubType, szDeviceName, DeviceUtility.BUFFER_LENGTH);
				// This return runs only after the finally block. A nonzero native code therefore
				// makes ErrorHandler throw instead of returning the name.
				return szDeviceName.ToString(); 
			} 
			catch(Exception ex) 
			{
				apiEx = ex; 
			}
			finally
			{ 
				ErrorHandler(retval, apiEx, DeviceUtilityException.MethodName.GetDefaultDevice);
			} 
			return null;
		}

		/// <summary>Use this method to retrieve a list of Bluetooth devices that meet the Bluetooth type and subtype parameters</summary>
		/// <param name="szDeviceType">Device Type</param>
		/// <param name="szDeviceSubtype">Device Subtype</param>
		/// <returns>List of Devices</returns>
		/// <permission cref="Intermec.Communication.Bluetooth.BluetoothPermission"> to access Device Bluetooth control panel</permission>
		public string[] GetDevices(string szDeviceType, string szDeviceSubtype)
		{
			Int32	retval = 0; 
			Exception	apiEx = null;
			string[] szArrayOfDevices = null;

			try 
			{ 
				int length =0;
				StringBuilder szDeviceName = new StringBuilder((int)DeviceUtility.BUFFER_LENGTH);
				retval = GetDeviceWrapper(szDeviceType, szDeviceSubtype, szDeviceName, DeviceUtility.BUFFER_LENGTH, 1);
				// This first pass only counts entries so the array can be sized exactly. The name
				// written into the buffer is ignored here. Each call with bFirst = 1 restarts the
				// native enumeration, and each call with 0 advances it by one.
				while(retval == 0)
				{
					length++;
					retval = GetDeviceWrapper(szDeviceType, szDeviceSubtype, szDeviceName, DeviceUtility.BUFFER_LENGTH, 0);
				}
                                
				// The native enumerator reports the end of the list as ERROR_NO_MORE_ITEMS (259),
				// so that code counts as success. Any other nonzero code stays in retval, and
				// ErrorHandler throws it from the finally block.
				if(retval == 259)	//CE Returns  ERROR_NO_MORE_ITEMS, during end of enumeration.
					retval =0;

				// If the first call already returns 259, length is 0 and the method returns an
				// empty array rather than null.
				szArrayOfDevices = new string[length];
				szArrayOfDevices.Initialize();
				length =0;
				// The second pass restarts the enumeration from the first item and copies each
				// name. It relies on the native list yielding no more entries than the first pass
				// counted, because the array was sized from that count.
				retval = GetDeviceWrapper(szDeviceType, szDeviceSubtype, szDeviceName, DeviceUtility.BUFFER_LENGTH, 1);
				while(retval == 0)
				{
					szArrayOfDevices[length++] = szDeviceName.ToString();
					// The buffer is emptied before the next call so the next ToString cannot carry
					// over text from this entry.
					szDeviceName.Remove(0,szDeviceName.Length);
					retval = GetDeviceWrapper(szDeviceType, szDeviceSubtype, szDeviceName, DeviceUtility.BUFFER_LENGTH, 0);
				}
				if(retval == 259)	//CE Returns  ERROR_NO_MORE_ITEMS, during end of enumeration.
					retval =0;
			
			}
			catch(Exception ex) 
			{
				apiEx = ex; 
			}
			finally
			{ 
				ErrorHandler(retval, apiEx, DeviceUtilityException.MethodName.GetDevices);
			} 
			return szArrayOfDevices;
		}
		
		/// <summary>Use this method to retrieve the value of a specified device property</summary>
		/// <param name="szDeviceName">Device Name</param>
		/// <param name="propName">Property Name</param>
		/// <returns>Property Name</returns>
		/// <permission cref="Intermec.Communication.Bluetooth.BluetoothPermission"> to access Device Bluetooth control panel</permission>
		public string GetDeviceProperty(string szDeviceName, PropertyName propName)
		{
			Int32	retval = 0; 
			Exception	apiEx = null;

			try 
			{ 
				StringBuilder szPropValue = new StringBuilder((int)DeviceUtility.BUFFER_LENGTH);
				// The native side receives the enum member name, such as "Passkey", and not its
				// number. Renaming a PropertyName member changes the key sent to the DLL.
				retval = GetDevicePropertyWrapper(szDeviceName,propName.ToString(),szPropValue,DeviceUtility.BUFFER_LENGTH);
				// The value is returned only if ErrorHandler, called in finally, finds a zero
				// code.
				return szPropValue.ToString();
			} 
			catch(Exception ex) 
			{
				apiEx = ex; 
			}
			finally
			{ 
				ErrorHandler(retval, apiEx, DeviceUtilityException.MethodName.GetDeviceProperty);
			}
			return null;
		}
		
		/// <summary> Use this method to retrieve a list of the subtypes supported for a given device type.</summary>
		/// <param name="szDeviceType"> Device Type </param>
		/// <permission cref="Intermec.Communication.Bluetooth.BluetoothPermission"> to access Device Bluetooth control panel</permission>
		/// <returns> Available Sub Type</returns>
		public string[] GetDeviceSubtypes(string szDeviceType)
		{
			Int32	retval = 0; 
			Exception	apiEx = null;
			string[] szArrayOfDeviceSubTypes = null;

			try 
			{ 
				int length =0;
				StringBuilder devSubType = new StringBuilder((int)DeviceUtility.BUFFER_LENGTH);
				// This is the same two-pass count-then-fill scheme as GetDevices. The first pass
				// sizes the array and the second pass, restarted with bFirst = 1, fills it.
				retval = GetDeviceSubtypeWrapper(szDeviceType, devSubType, DeviceUtility.BUFFER_LENGTH, 1);
				while(retval == 0)
				{
					length++;
					retval = GetDeviceSubtypeWrapper(szDeviceType, devSubType, DeviceUtility.BUFFER_LENGTH, 0);
				}
                                
				// A code of 259 (ERROR_NO_MORE_ITEMS) is the normal end of the subtype list. Any
				// other nonzero code is passed on to ErrorHandler.
				if(retval == 259)	//CE Returns  ERROR_NO_MORE_ITEMS, during end of enumeration.
					retval =0;
				szArrayOfDeviceSubTypes = new string[length];
				szArrayOfDeviceSubTypes.Initialize();
				length =0;
				// The enumeration restarts here because the counting pass left it exhausted.
				retval = GetDeviceSubtypeWrapper(szDeviceType, devSubType, DeviceUtility.BUFFER_LENGTH, 1);
				while(retval == 0)
				{
					szArrayOfDeviceSubTypes[length++] = devSubType.ToString();
					devSubType.Remove(0,devSubType.Length);
					retval = GetDeviceSubtypeWrapper(szDeviceType, devSubType, DeviceUtility.BUFFER_LENGTH, 0);
				}
				if(retval == 259)	//CE Returns  ERROR_NO_MORE_ITEMS, during end of enumeration.
					retval =0;
			
			}
			catch(Exception ex) 
			{
				apiEx = ex; 
			}
			finally
			{ 
				ErrorHandler(retval, apiEx, DeviceUtilityException.MethodName.GetDeviceSubtypes);
			} 
			return szArrayOfDeviceSubTypes;
		
		}

		/// <summary>Use this method to retrieve a list of device types supported in the Device Utility. </summary>
		/// <permission cref="Intermec.Communication.Bluetooth.BluetoothPermission"> to access Device Bluetooth control panel</permission>
		/// <returns> List Of Device Types</returns>
		public string[] GetDeviceTypes()
		{
			Int32	retval = 0; 
			Exception	apiEx = null;
			string[] szArrayOfDeviceTypes = null;
			try 
			{ 
				int length =0;
				StringBuilder szDeviceType = new StringBuilder((int)DeviceUtility.BUFFER_LENGTH);
				// This is the same two-pass count-then-fill scheme as GetDevices, applied to the
				// list of device types.
				retval = GetDeviceTypeWrapper(szDeviceType, DeviceUtility.BUFFER_LENGTH,1);
				while(retval == 0)
				{
					length++;
					retval = GetDeviceTypeWrapper(szDeviceType, DeviceUtility.BUFFER_LENGTH, 0);
				}
                                
				// A code of 259 marks the end of the list and is cleared so that it does not raise
				// an exception.
				if(retval == 259)	//CE Returns  ERROR_NO_MORE_ITEMS, during end of enumeration.
					retval =0;
				szArrayOfDeviceTypes = new string[length];
				szArrayOfDeviceTypes.Initialize();
				length =0;
				retval = GetDeviceTypeWrapper(szDeviceType, DeviceUtility.BUFFER_LENGTH, 1);
				while(retval == 0)
				{
					szArrayOfDeviceTypes[length++] = szDeviceType.ToString();
					szDeviceType.Remove(0,szDeviceType.Length);
					retval = GetDeviceTypeWrapper(szDeviceType, DeviceUtility.BUFFER_LENGTH, 0);
				}
				if(retval == 259)	//CE Returns  ERROR_NO_MORE_ITEMS, during end of enumeration.
					retval =0;
			
			}
			catch(Exception ex) 
			{
				apiEx = ex; 
			}
			finally
			{ 
				ErrorHandler(retval, apiEx, DeviceUtilityException.MethodName.GetDeviceTypes);
			} 
			return szArrayOfDeviceTypes;
		}

		/// <summary>Use this method to retrieve a list of discovered device names </summary>
		/// <returns> List Of Discovered Devices </returns>
		/// <permission cref="Intermec.Communication.Bluetooth.BluetoothPermission"> to access Device Bluetooth control panel</permission>
		public string[] GetDiscoveredDevices()
		{
			Int32	retval = 0; 
			Exception	apiEx = null;
			string[] szArrayOfDiscoveredDevices = null;
			try 
			{ 
				int length =0;
				StringBuilder szDeviceName = new StringBuilder((int)DeviceUtility.BUFFER_LENGTH);
				// This is the same two-pass scheme over the results of the most recent
				// DiscoverDevices call.
				retval = GetDiscoveredDeviceWrapper(szDeviceName, DeviceUtility.BUFFER_LENGTH, 1);
				while(retval == 0)
				{
					length++;
					retval = GetDiscoveredDeviceWrapper(szDeviceName, DeviceUtility.BUFFER_LENGTH, 0);
				}
                                
				// A code of 259 ends the enumeration normally. With no discovered devices, the
				// method returns an empty array.
				if(retval == 259)	//CE Returns  ERROR_NO_MORE_ITEMS, during end of enumeration.
					retval =0;
				szArrayOfDiscoveredDevices = new string[length];
				szArrayOfDiscoveredDevices.Initialize();
				length =0;
				retval = GetDiscoveredDeviceWrapper(szDeviceName, DeviceUtility.BUFFER_LENGTH, 1);
				while(retval == 0)
				{
					szArrayOfDiscoveredDevices[length++] = szDeviceName.ToString();
					szDeviceName.Remove(0,szDeviceName.Length);
					retval = GetDiscoveredDeviceWrapper(szDeviceName, DeviceUtility.BUFFER_LENGTH, 0);
				}
				if(retval == 259)	//CE Returns  ERROR_NO_MORE_ITEMS, during end of enumeration.
					retval =0;
				
			}
			catch(Exception ex) 
			{
				apiEx = ex; 
			}
			finally
			{ 
				ErrorHandler(retval, apiEx, DeviceUtilityException.MethodName.GetDiscoveredDevices);
			} 
			return szArrayOfDiscoveredDevices;
		}

		
		/// <summary>Use this method to prepare the Device Utility for use before calling any other methods.</summary>
		/// <param name="szXmlFileName">Thr XML file name</param>
		/// <permission cref="Intermec.Communication.Bluetooth.BluetoothPermission"> to access Device Bluetooth control panel</permission>
		public void Initialize(String szXmlFileName)
		{
			Int32	retval = 0; 
			Exception	apiEx = null;
			
			try 
			{ 
				// Per the class documentation, Initialize must succeed before the other instance
				// methods are used, and Close requires initializing again.
				retval = InitializeDeviceUtilityWrapper(szXmlFileName);
			} 
			catch(Exception ex) 
			{
				apiEx = ex; 
			}
			finally
			{ 
				ErrorHandler(retval, apiEx, DeviceUtilityException.MethodName.Initialize);
			} 
		}

		/// <summary> Use this method to determine if BondWithDevice must be called before connecting to a device for the first time.</summary>
		/// <permission cref="Intermec.Communication.Bluetooth.BluetoothPermission"> to access Device Bluetooth control panel</permission>
		/// <param name="szDeviceName">Device Name </param>
		/// <returns>Bonding required or not </returns>
		public bool IsBondWithDeviceNeeded(string szDeviceName)
		{
			Int32	retval = 0; 
			Exception	apiEx = null;
			Int32 isbondingNeeded = 0;
			try 
			{ 
				// The native result is used as a boolean here, where zero means no bond is needed.
				// It is not stored in retval, so ErrorHandler only reacts to a thrown managed
				// exception.
				isbondingNeeded = IsBondWithDeviceNeededWrapper(szDeviceName);
			} 
			catch(Exception ex) 
			{
				apiEx = ex; 
			}
			finally
			{ 
				ErrorHandler(retval, apiEx, DeviceUtilityException.MethodName.IsBondWithDeviceNeeded);
			} 
			// Any nonzero native result maps to true.
			if(isbondingNeeded ==0)
				return false;
			return true;
		}

		/// <summary>Use this method to read the properties for a specified device</summary>
		/// <param name="szDeviceName">Device Name</param>
		/// <permission cref="Intermec.Communication.Bluetooth.BluetoothPermission"> to access Device Bluetooth control panel</permission>
		public void ReadDeviceProperties(string szDeviceName)
		{
			Int32	retval = 0; 
			Exception	apiEx = null;

			try 
			{ 
				retval = ReadDevicePropertiesWrapper(szDeviceName);
			} 
			catch(Exception ex) 
			{
				apiEx = ex; 
			}
			finally
			{ 
				ErrorHandler(retval, apiEx, DeviceUtilityException.MethodName.ReadDeviceProperties);
			} 
		}

		/// <summary>Use this method to remove a specified Bluetooth device from the Bluetooth subsystem configuration XML file</summary>
		/// <param name="szDeviceType">Device Type</param>
		/// <param name="szDeviceSubType">Device Subtype</param>
		/// <param name="szDeviceName">Device Name</param>
		/// <permission cref="Intermec.Communication.Bluetooth.BluetoothPermission"> to access Device Bluetooth control panel</permission>
		public void RemoveDevice(String szDeviceType, String szDeviceSubType, String szDeviceName)
		{
			Int32	retval = 0; 
			Exception	apiEx = null;

			try 
			{ 
				retval = RemoveDeviceWrapper(szDeviceType, szDeviceSubType, szDeviceName);
			} 
			catch(Exception ex) 
			{
				apiEx = ex; 
			}
			finally
			{ 
				ErrorHandler(retval, apiEx, DeviceUtilityException.MethodName.RemoveDevice);
			} 
		}

		/// <summary>Use this method to save any changes made in the Device Utility to the Bluetooth subsystem configuration XML file</summary>
		/// <permission cref="Intermec.Communication.Bluetooth.BluetoothPermission"> to access Device Bluetooth control panel</permission>
		public void SaveChanges()
		{
			Int32	retval = 0; 
			Exception	apiEx = null;

			try 
			{ 
				retval = SaveDeviceUtilityChangesWrapper();
			} 
			catch(Exception ex) 
			{
				apiEx = ex; 
			}
			finally
			{ 
				ErrorHandler(retval, apiEx, DeviceUtilityException.MethodName.SaveChanges);
			} 
		}

		/// <summary>Use this method to immediately update the Bluetooth subsystem of changed properties </summary>
		/// <param name="szDeviceName">Device Name</param>
		/// <permission cref="Intermec.Communication.Bluetooth.BluetoothPermission"> to access Device Bluetooth control panel</permission>
		public void SendDeviceProperties(string szDeviceName)
		{
			Int32	retval = 0; 
			Exception	apiEx = null;

			try 
			{ 
				retval = SendDevicePropertiesWrapper(szDeviceName);
			} 
			catch(Exception ex) 
			{
				apiEx = ex; 
			}
			finally
			{ 
				ErrorHandler(retval, apiEx, DeviceUtilityException.MethodName.SendDeviceProperties);
			} 
		}
		
		/// <summary> Use this method to change the active Bluetooth device </summary>
		/// <param name="szDeviceType">Device Type</param>
		/// <param name="szDeviceSubType">Device Subtype</param>
		/// <param name="szDeviceName">Device Name</param>
		/// <permission cref="Intermec.Communication.Bluetooth.BluetoothPermission"> to access Device Bluetooth control panel</permission>
		public void SetActiveDevice(String szDeviceType, String szDeviceSubType, String szDeviceName)
		{
			Int32	retval = 0; 
			Exception	apiEx = null;

			try 
			{ 
				retval = SetActiveDeviceWrapper(szDeviceType, szDeviceSubType, szDeviceName);
			} 
			catch(Exception ex) 
			{
				apiEx = ex; 
			}
			finally
			{ 
				ErrorHandler(retval, apiEx, DeviceUtilityException.MethodName.SetActiveDevice);
			} 
		}

		/// <summary> Use this method to change the default Bluetooth device </summary>
		/// <param name="szDeviceType">Device Type</param>
		/// <param name="szDeviceSubType">Device Subtype</param>
		/// <param name="szDeviceName">Device Name</param>
		/// <permission cref="Intermec.Communication.Bluetooth.BluetoothPermission"> to access Device Bluetooth control panel</permission>
		public void SetDefaultDevice(String szDeviceType, String szDeviceSubType, String szDeviceName)
		{
			Int32	retval = 0; 
			Exception	apiEx = null;

			try 
			{ 
				retval = SetDefaultDeviceWrapper(szDeviceType, szDeviceSubType, szDeviceName);
			} 
			catch(Exception ex) 
			{
				apiEx = ex; 
			}
			finally
			{ 
				ErrorHandler(retval, apiEx, DeviceUtilityException.MethodName.SetDefaultDevice);
			} 
		}

		/// <summary>Use this method to temporarily stage a specified property setting for assignment to a device when SendDeviceProperties or SaveChanges is called</summary>
		/// <param name="szDeviceName">Device Name</param>
		/// <param name="propName">Property Name</param>
		/// <param name="szPropertyValue">Property Value</param>
		/// <permission cref="Intermec.Communication.Bluetooth.BluetoothPermission"> to access Device Bluetooth control panel</permission>
		public void SetDeviceProperty(string szDeviceName, PropertyName propName, string szPropertyValue)
		{
			Int32	retval = 0; 
			Exception	apiEx = null;

			try 
			{ 
				// The property is identified to the native side by the enum member's name string.
				// Its numeric value is not used.
				retval = SetDevicePropertyWrapper(szDeviceName, propName.ToString(), szPropertyValue);
			} 
			catch(Exception ex) 
			{
				apiEx = ex; 
			}
			finally
			{ 
				ErrorHandler(retval, apiEx, DeviceUtilityException.MethodName.SetDeviceProperty);
			} 
		}

		/// <summary> Use this method to run a set of tests on the device based on the selected parameters.</summary>
		/// <param name="szDeviceType">Device Type</param>
		/// <param name="szDeviceSubType">Device Subtype</param>
		/// <param name="szDeviceName">Device Name</param>
		/// <permission cref="Intermec.Communication.Bluetooth.BluetoothPermission"> to access Device Bluetooth control panel</permission>
		public void TestDevice(String szDeviceType, String szDeviceSubType, String szDeviceName)
		{
			Int32	retval = 0; 
			Exception	apiEx = null;

			try 
			{ 
				retval = TestDeviceWrapper(szDeviceType, szDeviceSubType, szDeviceName);
			} 
			catch(Exception ex) 
			{
				apiEx = ex; 
			}
			finally
			{ 
				ErrorHandler(retval, apiEx, DeviceUtilityException.MethodName.TestDevice);
			} 
		}
		#endregion
		
		#region Private Methods
		/// <summary>
		/// The handler throws when the native call returned a nonzero code, or when the P/Invoke
		/// itself threw, for example because the DLL or entry point was not found. In the second
		/// case errorCode is still 0 and the managed exception becomes the inner exception. Every
		/// public method calls this from finally, so it runs on every path.
		/// </summary>
		private static void ErrorHandler(Int32 errorCode, Exception ex, DeviceUtilityException.MethodName method)
		{
			
			// Both conditions are checked because a managed failure leaves retval at its initial
			// 0.
			if(errorCode != 0 ||  ex != null)
			{
				throw new DeviceUtilityException(errorCode, ex, method);
			}
		}
		#endregion
	}
}
