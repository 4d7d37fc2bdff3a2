using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Text;

namespace Intermec.Communication.Bluetooth
{
    /// <summary>
    /// This class represents a wrapped version of the unmanaged DeviceUtility.dll and DeviceUtilityCPL.dll
    /// which may be used to manage Bluetooth devices.
    /// </summary>
    public class DeviceUtility : System.ComponentModel.Component
    {
        /// <summary>
        /// This enumeration is used to specify a property name for a selected device.
        /// </summary>
        /// 
        /// <see cref="DeviceUtility.SetDeviceProperty"/>
        /// <see cref="DeviceUtility.GetDeviceProperty"/>
        public enum PropertyName
        {
            /// <summary>
            /// The profile type used
            /// </summary>
            Protocol,

            /// <summary>
            /// The Bluetooth device address
            /// </summary>
            DeviceAddress,

            /// <summary>
            /// This property indicates if a Bluetooth device has been set as browsable while it
            /// was in discovery mode. One device in your range needs to be browsable for a
            /// successful device browse operation.
            /// </summary>
            Discoverable,

            /// <summary>
            /// This property indicates whether the Bluetooth modem can have multiple bonds (links).
            /// Normally this is set to Yes because our firmware doesn’t limit for multiple bonds.
            /// In cases where the technology, operating system or hardware has problems with
            /// multiple bonds, we have the ability to set the value to No.  This is normally
            /// done in our OEM factory by the engineers. This setting is stored in the window
            /// registry. NOTE: A value of No will always cause the Bondable property to be No
            /// also since it won’t allow for more than one bond.
            /// </summary>
            Bondable,

            /// <summary>
            /// This property is used to tell the Bluetooth device to enable authentication, which
            /// helps prevent connecting to the wrong Bluetooth device and increases security and
            /// reliability. If the device is not already paired, a passkey must be provided when
            /// connecting. To obtain more information on authentication refer to www.bluetooth.com.
            /// </summary>
            Authentication,

            /// <summary>
            /// This property is used to tell the Bluetooth device to enable encryption, which helps
            /// prevent connecting to the wrong Bluetooth device and increases security and reliability.
            /// If the device is not already paired, a passkey must be provided when connecting.
            /// To obtain more information on encryption refer to www.bluetooth.com.
            /// </summary>
            Encryption,

            /// <summary>
            /// This property is used to display the shared passkey. The passkey is used as part of the
            /// bonding procedure. Typically the bonding process does not require the user to enter a
            /// passkey however it is a required field. Therefore the default value is normally set to
            /// 0.  It is recommended to use a passkey if the Authentication property is used. The passkey
            /// length must be between 1 and 16 characters.
            /// </summary>
            Passkey,

            /// <summary>
            /// This property is used to set the value of the shared passkey. 
            /// Typically the bonding process does not require the user to enter a passkey however it is
            /// a required field. Therefore the default passkey value is set to 0.  It is recommended to
            /// use a passkey if the Authentication property is used. The passkey length must be between 1
            /// and 16 characters.
            /// </summary>
            NewPasskey,

            /// <summary>
            /// This property is used to set a new device name for a selected device.
            /// </summary>
            NewDeviceName
        }

        /// <summary>
        /// Character count handed to native calls along with every StringBuilder buffer. Each
        /// buffer is created with capacity 512, so the two must stay equal. If this grew past the
        /// buffer capacity, the native side would be told it may write more characters than the
        /// buffer was sized for.
        /// </summary>
        const uint BUFFER_LENGTH = 512;

        #region Unmanaged Function Declarations

        /// <summary>
        /// The control panel entry point comes from a different native library than the other
        /// calls, which all use pswdm0cdll.dll.
        /// </summary>
        [DllImport("Pswdm0cCPL.dll", EntryPoint = "ITC_DeviceUtility", SetLastError = true)]
        private static extern int DeviceUtilityWrapper(string szCmdLine);

        [DllImport("pswdm0cdll.dll", SetLastError = true)]
        private static extern int ITC_AddDevice(string szDeviceType, string
            szDeviceSubType, string szDeviceName);

        [DllImport("pswdm0cdll.dll", SetLastError = true)]
        private static extern int ITC_AutoSelectDevice(string szDeviceType, string szDeviceSubType);

        [DllImport("pswdm0cdll.dll", SetLastError = true)]
        private static extern int ITC_BondWithDevice(string szDeviceName);

        [DllImport("pswdm0cdll.dll", SetLastError = true)]
        private static extern int ITC_CheckDevice(string szDeviceName);

        [DllImport("pswdm0cdll.dll", SetLastError = true)]
        private static extern int ITC_CloseDeviceUtility();

        /// <summary>
        /// The last two parameters take a completion callback and its argument. DiscoverDevices
        /// always passes null and 0.
        /// </summary>
        [DllImport("pswdm0cdll.dll", SetLastError = true)]
        private static extern int ITC_DiscoverDevices(string szDeviceType, string szDeviceSubtype, string lpDiscoveryComplete, int lParam);

        [DllImport("pswdm0cdll.dll", SetLastError = true)]
        private static extern int ITC_GetDefaultDevice(string szDeviceType, string
            szDeviceSubType, StringBuilder szDeviceName, uint cchBufferSize);

        /// <summary>
        /// bFirst is passed as 1 to restart the enumeration and 0 to fetch the next entry. The same
        /// convention applies to the other enumerating imports.
        /// </summary>
        [DllImport("pswdm0cdll.dll", SetLastError = true)]
        private static extern int ITC_GetDevice(string szDeviceType, string
            szDeviceSubType, StringBuilder szDeviceName, uint cchBufferSize, int bFirst);

        [DllImport("pswdm0cdll.dll", SetLastError = true)]
        private static extern int ITC_GetDeviceProperty(string szDeviceName,
            string szPropertyName, StringBuilder szPropertyValue, uint cchValueSize);
      
        [DllImport("pswdm0cdll.dll", SetLastError = true)]
        private static extern int ITC_GetDeviceSubtype(string szDeviceType, StringBuilder szDeviceSubType, uint cchBufferSize, int bFirst);

        [DllImport("pswdm0cdll.dll", SetLastError = true)]
        private static extern int ITC_GetDeviceType(StringBuilder szDeviceType, uint cchBufferSize, int bFirst);

        [DllImport("pswdm0cdll.dll", SetLastError = true)]
        private static extern int ITC_GetDiscoveredDevice(StringBuilder szDeviceName, uint cchBufferSize, int bFirst);

        [DllImport("pswdm0cdll.dll", SetLastError = true)]
        private static extern int ITC_InitializeDeviceUtility(string szXmlFileName);

        [DllImport("pswdm0cdll.dll", SetLastError = true)]
        private static extern int ITC_IsBondWithDeviceNeeded(string szDeviceName);

        [DllImport("pswdm0cdll.dll", SetLastError = true)]
        private static extern int ITC_ReadDeviceProperties(string szDeviceName);

        [DllImport("pswdm0cdll.dll", SetLastError = true)]
        private static extern int ITC_RemoveDevice(string szDeviceType, string
            szDeviceSubType, string szDeviceName);

        [DllImport("pswdm0cdll.dll", SetLastError = true)]
        private static extern int ITC_SaveDeviceUtilityChanges();

        [DllImport("pswdm0cdll.dll", SetLastError = true)]
        private static extern int ITC_SendDeviceProperties(string szDeviceName);

        [DllImport("pswdm0cdll.dll", SetLastError = true)]
        private static extern int ITC_SetActiveDevice(string szDeviceType, string
            szDeviceSubType, string szDeviceName);

        [DllImport("pswdm0cdll.dll", SetLastError = true)]
        private static extern int ITC_SetDefaultDevice(string szDeviceType, string
            szDeviceSubType, string szDeviceName);

        [DllImport("pswdm0cdll.dll", SetLastError = true)]
        private static extern int ITC_SetDeviceProperty(string szDeviceName,
            string szPropertyName, string szPropertyValue);

        [DllImport("pswdm0cdll.dll", SetLastError = true)]
        private static extern int ITC_TestDevice(string szDeviceType, string
            szDeviceSubType, string szDeviceName);

        #endregion



        #region Class Function Declarations

        /// <summary>
        /// Call this function to launch the CPL Utility and manage Device Services.
        /// </summary>
        /// 
        /// <param name="szCmdLine">
        /// A string containing the Services CPL command-line options.
        /// </param>
        /// 
        /// <exception cref="DeviceUtilityException">
        /// If Services CPL utility was not launched.
        /// </exception>
        /// 
        public static void ControlPanel(string szCmdLine)
        {
            // ErrorCode starts at 0, so if the call throws before assigning it, only the captured
            // exception decides the outcome in ErrorHandler. This initialisation pattern is
            // repeated in every wrapper method below.
            int ErrorCode = 0;
            Exception InnerException = null;

            try
            {
                ErrorCode = DeviceUtilityWrapper(szCmdLine);
            }
            catch (Exception ex)
            {
                InnerException = ex;
            }
            finally
            {
                // ErrorHandler runs in finally so a nonzero native code and a managed marshalling
                // failure (for example a missing DLL or entry point) both end in a
                // DeviceUtilityException. The original managed exception is kept as its inner
                // exception.
                DeviceUtility.ErrorHandler(ErrorCode, InnerException, DeviceUtilityException.MethodName.ControlPanel);
            }
        }

        /// <summary>
        /// Add a device to the device services list.
        /// </summary>
        /// 
        /// <param name="szDeviceType">
        /// The device type to be added.
        /// </param>
        /// <param name="szDeviceSubType">
        /// The device sub-type to be added.
        /// </param>
        /// <param name="szDeviceName">
        /// The device name of the device to add to the device list.
        /// </param>
        /// 
        /// <exception cref="DeviceUtilityException">
        /// If the device was not added.
        /// </exception>
        /// 
        /// <see cref="DeviceUtility.RemoveDevice"/>
        /// 
        public void AddDevice(string szDeviceType, string szDeviceSubType, string szDeviceName)
        {
            int ErrorCode = 0;
            Exception InnerException = null;

            try
            {
                ErrorCode = ITC_AddDevice(szDeviceType, szDeviceSubType, szDeviceName);
            }
            catch (Exception ex)
            {
                InnerException = ex;
            }
            finally
            {
                ErrorHandler(ErrorCode, InnerException, DeviceUtilityException.MethodName.AddDevice);
            }
        }


        /// <summary>
        /// This function can be used to discover a Bluetooth device based on its assigned
        /// service. Call this API to automatically discover a Bluetooth device within range
        /// which has been configured for discovery. If more than one device is found, the first
        /// device in the list will be automatically selected. The protocol (BTC, BTM, BTH, or
        /// MAC) will be set based on the discovered device.
        /// </summary>
        /// 
        /// <param name="szDeviceType">
        /// The device type to automatically select.
        /// </param>
        /// <param name="szDeviceSubType">
        /// The device sub-type to automatically select.
        /// </param>
        /// 
        /// <exception cref="DeviceUtilityException">
        /// If the device was not automatically selected.
        /// </exception>
        /// 
        /// <see cref="DeviceUtility.GetDevices"/>
        /// <see cref="DeviceUtility.GetDeviceProperty"/>
        /// 
        public void AutoSelectDevice(string szDeviceType, string szDeviceSubType)
        {
            int ErrorCode = 0;
            Exception InnerException = null;

            try
            {
                ErrorCode = ITC_AutoSelectDevice(szDeviceType, szDeviceSubType);
            }
            catch (Exception ex)
            {
                InnerException = ex;
            }
            finally
            {
                ErrorHandler(ErrorCode, InnerException, DeviceUtilityException.MethodName.AutoSelectDevice);
            }
        }


        /// <summary>
        /// Bond to the specified device.
        /// </summary>
        /// 
        /// <param name="szDeviceName">
        /// The name of the device to bond with.
        /// </param>
        /// 
        /// <exception cref="DeviceUtilityException">
        /// If the device was not bonded.
        /// </exception>
        /// 
        /// <see cref="DeviceUtility.IsBondWithDeviceNeeded"/>
        /// 
        public void BondWithDevice(string szDeviceName)
        {
            int ErrorCode = 0;
            Exception InnerException = null;

            try
            {
                ErrorCode = ITC_BondWithDevice(szDeviceName);
            }
            catch (Exception ex)
            {
                InnerException = ex;
            }
            finally
            {
                ErrorHandler(ErrorCode, InnerException, DeviceUtilityException.MethodName.BondWithDevice);
            }
        }


        /// <summary>
        /// Find out whether a particular device is in the services list.
        /// </summary>
        /// 
        /// <param name="szDeviceName">
        /// The device name to check for in the services list.
        /// </param>
        /// 
        /// <exception cref="DeviceUtilityException">
        /// If the device is not in the services list.
        /// </exception>
        /// 
        /// <see cref="DeviceUtility.AddDevice"/>
        /// <see cref="DeviceUtility.RemoveDevice"/>
        /// 
        public void CheckDevice(string szDeviceName)
        {
            int ErrorCode = 0;
            Exception InnerException = null;

            try
            {
                ErrorCode = ITC_CheckDevice(szDeviceName);
            }
            catch (Exception ex)
            {
                InnerException = ex;
            }
            finally
            {
                ErrorHandler(ErrorCode, InnerException, DeviceUtilityException.MethodName.CheckDevice);
            }
        }


        /// <summary>
        /// Close the device services session.
        /// </summary>
        /// 
        /// <exception cref="DeviceUtilityException">
        /// If device services was not properly un-initialized.
        /// </exception>
        /// 
        /// <see cref="DeviceUtility.Initialize"/>
        /// 
        public void Close()
        {
            int ErrorCode = 0;
            Exception InnerException = null;

            try
            {
                ErrorCode = ITC_CloseDeviceUtility();
            }
            catch (Exception ex)
            {
                InnerException = ex;
            }
            finally
            {
                ErrorHandler(ErrorCode, InnerException, DeviceUtilityException.MethodName.Close);
            }
        }

        /// <summary>
        /// This function is used to Discover remote devices with Bluetooth Support.
        /// </summary>
        ///
        /// <param name="szDeviceType">
        /// ITC_DEVICE_TYPE_LBT : to discover LBT Devices
        /// ITC_DEVICE_TYPE_BT  : to discover non-LBT Devices
        /// </param>
        /// 
        /// <param name="szDeviceSubtype">
        /// The device subtype to discover remote devices. For example, SP300
        /// </param>
        /// 
        /// <exception cref="DeviceUtilityException">
        /// If device was not properly discovered.
        /// </exception>
        ///
        public void DiscoverDevices(string szDeviceType, string szDeviceSubtype)
        {
            int ErrorCode = 0;
            Exception InnerException = null;

            try
            {
                // No completion callback is supplied, so this wrapper relies on the native call
                // itself to report success or failure through its return code.
                ErrorCode = ITC_DiscoverDevices(szDeviceType, szDeviceSubtype, null, 0);
            }
            catch (Exception ex)
            {
                InnerException = ex;
            }
            finally
            {
                ErrorHandler(ErrorCode, InnerException, DeviceUtilityException.MethodName.DiscoverDevices);
            }
       }

        /// <summary>
        /// Get the Bluetooth device name for a specified device type and device sub-type.
        /// This is typically used along with the GetDevices function and GetDeviceProperty
        /// functions.
        /// </summary>
        /// 
        /// <param name="szDeviceType">
        /// The device type to search for the default for.
        /// </param>
        /// <param name="szDeviceSubType">
        /// The device sub-type to search for the default for.
        /// </param>
        /// 
        /// <exception cref="DeviceUtilityException">
        /// If the requested default name was not obtained.
        /// </exception>
        /// 
        /// <returns>
        /// The found default Bluetooth device name.
        /// </returns>
        /// 
        /// <see cref="DeviceUtility.GetDevices"/>
        /// <see cref="DeviceUtility.GetDeviceProperty"/>
        /// 
        public string GetDefaultDevice(string szDeviceType, string szDeviceSubType)
        {
            int ErrorCode = 0;
            Exception InnerException = null;

            // The capacity must cover BUFFER_LENGTH characters, because that count is what the
            // native side is told it may fill.
            StringBuilder szDeviceName = new StringBuilder(512);
            try
            {
                ErrorCode = ITC_GetDefaultDevice(szDeviceType, szDeviceSubType, szDeviceName, BUFFER_LENGTH);
                // This return still runs through finally first. If ErrorCode is nonzero,
                // ErrorHandler throws there, and the caller gets the exception instead of the
                // name.
                return szDeviceName.ToString();
            }
            catch (Exception ex)
            {
                InnerException = ex;
            }
            finally
            {
                ErrorHandler(ErrorCode, InnerException, DeviceUtilityException.MethodName.GetDefaultDevice);
            }
            return null;
        }

        /// <summary>
        /// This function is used to find available Bluetooth devices. When this
        /// function is called to get the first entry, the function name will be
        /// shown in the Services Menu in Today unless the ShowInTaskList property
        /// has been set to No.
        /// </summary>
        /// 
        /// <param name="szDeviceType">
        /// The device type to search for.
        /// </param>
        /// <param name="szDeviceSubtype">
        /// The device sub-type to search for.
        /// </param>
        /// 
        /// <exception cref="DeviceUtilityException">
        /// If the requested device list was not obtained.
        /// </exception>
        /// 
        /// <returns>
        /// The found device list.
        /// </returns>
        /// 
        /// <see cref="DeviceUtility.GetDevices"/>
        /// <see cref="DeviceUtility.GetDeviceProperty"/>
        /// 
        public string[] GetDevices(string szDeviceType, string szDeviceSubtype)
        {
            int ErrorCode = 0;
            Exception InnerException = null;

            string[] ret = null;

            try
            {
                // The list is built in two passes over the native enumeration. The first pass only
                // counts entries so the array can be sized. The second pass restarts the
                // enumeration with bFirst = 1 and copies each entry.
                int i = 0;
                Int32 nLen = 0;

                StringBuilder strDeviceName = new StringBuilder(512);
                ErrorCode = ITC_GetDevice(szDeviceType, szDeviceSubtype, strDeviceName, BUFFER_LENGTH, 1);
                // The loop runs while the native call returns 0. Any nonzero code ends it, whether
                // that code marks the normal end of the list or a real failure.
                while (ErrorCode == 0)
                {
                    i++;
                    ErrorCode = ITC_GetDevice(szDeviceType, szDeviceSubtype, strDeviceName, BUFFER_LENGTH, 0);
                }

                // A code of 259 ends the enumeration normally and is cleared so ErrorHandler does
                // not throw. Any other nonzero code is left in place and raised after the array is
                // still allocated. For example, three entries followed by 259 give a count of 3
                // and no error.
                if (ErrorCode == 259)
                    ErrorCode = 0;
                // A zero count yields an empty array, not null, so callers can iterate without a
                // null check on success.
                ret = new string[i];
                ret.Initialize();

                i = 0;
                // The second pass assumes the native list has not changed since the count. If more
                // entries appeared in between, ret[i++] would go past the array end. That
                // IndexOutOfRangeException is caught below and raised as a DeviceUtilityException.
                ErrorCode = ITC_GetDevice(szDeviceType, szDeviceSubtype, strDeviceName, BUFFER_LENGTH, 1);
                while (ErrorCode == 0)
                {
                    ret[i++] = strDeviceName.ToString();
                    nLen = strDeviceName.Length;
                    // The builder is emptied after each copy so the next native write starts from
                    // a zero-length buffer. The length is read first, because Remove needs the
                    // exact current length.
                    strDeviceName.Remove(0, nLen);
                    ErrorCode = ITC_GetDevice(szDeviceType, szDeviceSubtype, strDeviceName, BUFFER_LENGTH, 0);
                }

                // The second pass's ending code is what ErrorHandler finally sees. A failure in
                // the counting pass that the second pass does not repeat is overwritten here.
                if (ErrorCode == 259)
                    ErrorCode = 0;

            }
            catch (Exception ex)
            {
                InnerException = ex;
            }
            finally
            {
                ErrorHandler(ErrorCode, InnerException, DeviceUtilityException.MethodName.GetDevices);
            }

            return ret;
        }

        /// <summary>
        /// Get the value for a given device property. This is typically used
        /// along with the GetDevice function.
        /// </summary>
        /// 
        /// <param name="szDeviceName">
        /// The device name to obtain the property for.
        /// </param>
        /// <param name="propName">
        /// The property to obtain.
        /// </param>
        /// 
        /// <exception cref="DeviceUtilityException">
        /// If the requested device property was not acquired.
        /// </exception>
        /// 
        /// <returns>
        /// The value of the requested property.
        /// </returns>
        /// 
        /// <see cref="DeviceUtility.GetDefaultDevice"/>
        /// <see cref="DeviceUtility.SetDeviceProperty"/>
        /// 
        public string GetDeviceProperty(string szDeviceName, PropertyName propName)
        {
            int ErrorCode = 0;
            Exception InnerException = null;

            try
            {
                StringBuilder szPropertyValue = new StringBuilder(512);
                // The enum member's name is sent as the native property string. For example,
                // PropertyName.NewPasskey is sent as "NewPasskey". Renaming an enum member
                // therefore changes the string the native library receives.
                ErrorCode = ITC_GetDeviceProperty(szDeviceName, propName.ToString(), szPropertyValue, BUFFER_LENGTH);
                // As in GetDefaultDevice, a nonzero ErrorCode makes the finally block throw before
                // this value reaches the caller.
                return szPropertyValue.ToString();
            }
            catch (Exception ex)
            {
                InnerException = ex;
            }
            finally
            {
                ErrorHandler(ErrorCode, InnerException, DeviceUtilityException.MethodName.GetDeviceProperty);
            }
            return null;
        }

        /// <summary>
        /// This function is used to find available Bluetooth device sub-types for a
        /// specified device type. This is typically called before calling GetDevices.
        /// </summary>
        /// 
        /// <param name="szDeviceType">
        /// The device type to obtain the sub-types for.
        /// </param>
        /// 
        /// <exception cref="DeviceUtilityException">
        /// If the requested device sub-type list was not obtained.
        /// </exception>
        /// 
        /// <returns>
        /// The device sub-type list.
        /// </returns>
        /// 
        /// <see cref="DeviceUtility.GetDevices"/>
        /// 
        public string[] GetDeviceSubtypes(string szDeviceType)
        {
            int ErrorCode = 0;
            Exception InnerException = null;

            string[] ret = null;

            try
            {
                int i = 0;
                Int32 nLen = 0;

                // Same two-pass count-then-fill pattern as GetDevices. Here it enumerates
                // sub-types of one device type.
                StringBuilder strDeviceSubType = new StringBuilder(512);
                ErrorCode = ITC_GetDeviceSubtype(szDeviceType, strDeviceSubType, BUFFER_LENGTH, 1);
                while (ErrorCode == 0)
                {
                    i++;
                    ErrorCode = ITC_GetDeviceSubtype(szDeviceType, strDeviceSubType, BUFFER_LENGTH, 0);
                }

                // 259 is treated as the normal end of the sub-type list. Any other nonzero code is
                // raised.
                if (ErrorCode == 259)
                    ErrorCode = 0;
                ret = new string[i];
                ret.Initialize();

                i = 0;
                ErrorCode = ITC_GetDeviceSubtype(szDeviceType, strDeviceSubType, BUFFER_LENGTH, 1);
                while (ErrorCode == 0)
                {
                    ret[i++] = strDeviceSubType.ToString();
                    nLen = strDeviceSubType.Length;
                    strDeviceSubType.Remove(0, nLen);
                    ErrorCode = ITC_GetDeviceSubtype(szDeviceType, strDeviceSubType, BUFFER_LENGTH, 0);
                }

                if (ErrorCode == 259)
                    ErrorCode = 0;

            }
            catch (Exception ex)
            {
                InnerException = ex;
            }
            finally
            {
                ErrorHandler(ErrorCode, InnerException, DeviceUtilityException.MethodName.GetDeviceSubtypes);
            }

            return ret;
        }

        /// <summary>
        /// This function is used to find the available Bluetooth device types. This is
        /// typically called before calling GetDeviceSubtype.
        /// </summary>
        /// 
        /// <exception cref="DeviceUtilityException">
        /// If the requested device type list was not obtained.
        /// </exception>
        /// 
        /// <returns>
        /// The device type list.
        /// </returns>
        /// 
        /// <see cref="DeviceUtility.GetDeviceSubtypes"/>
        /// 
        public string[] GetDeviceTypes()
        {
            int ErrorCode = 0;
            Exception InnerException = null;

            string[] ret = null;

            try
            {
                int i = 0;
                Int32 nLen = 0;

                // Same two-pass pattern, over the device types known to the native library.
                StringBuilder strDeviceType = new StringBuilder(512);
                ErrorCode = ITC_GetDeviceType(strDeviceType, BUFFER_LENGTH, 1);
                while (ErrorCode == 0)
                {
                    i++;
                    ErrorCode = ITC_GetDeviceType(strDeviceType, BUFFER_LENGTH, 0);
                }

                // 259 is treated as the normal end of the type list. Any other nonzero code is
                // raised.
                if (ErrorCode == 259)
                    ErrorCode = 0;
                ret = new string[i];
                ret.Initialize();

                i = 0;
                ErrorCode = ITC_GetDeviceType(strDeviceType, BUFFER_LENGTH, 1);
                while (ErrorCode == 0)
                {
                    ret[i++] = strDeviceType.ToString();
                    nLen = strDeviceType.Length;
                    strDeviceType.Remove(0, nLen);
                    ErrorCode = ITC_GetDeviceType(strDeviceType, BUFFER_LENGTH, 0);
                }

                if (ErrorCode == 259)
                    ErrorCode = 0;

            }
            catch (Exception ex)
            {
                InnerException = ex;
            }
            finally
            {
                ErrorHandler(ErrorCode, InnerException, DeviceUtilityException.MethodName.GetDeviceTypes);
            }

            return ret;
        }

        /// <summary>
        /// This function is used to find the discovered Bluetooth devices.
        /// </summary>
        /// 
        /// <exception cref="DeviceUtilityException">
        /// If the discovered device list was not obtained.
        /// </exception>
        /// 
        /// <returns>
        /// The discovered device list.
        /// </returns>
        ///
        /// <see cref="DeviceUtility.DiscoverDevices"/>
        /// 
        public string[] GetDiscoveredDevices()
        {
            int ErrorCode = 0;
            Exception InnerException = null;

            string[] ret = null;

            try
            {
                int i = 0;
                Int32 nLen = 0;

                // Same two-pass pattern, over the results of the last discovery. The contents
                // depend on a preceding DiscoverDevices call.
                StringBuilder strDeviceName = new StringBuilder(512);
                ErrorCode = ITC_GetDiscoveredDevice(strDeviceName, BUFFER_LENGTH, 1);
                while (ErrorCode == 0)
                {
                    i++;
                    ErrorCode = ITC_GetDiscoveredDevice(strDeviceName, BUFFER_LENGTH, 0);
                }

                // 259 is treated as the normal end of the discovered list. Any other nonzero code
                // is raised.
                if (ErrorCode == 259)
                    ErrorCode = 0;
                ret = new string[i];
                ret.Initialize();

                i = 0;
                ErrorCode = ITC_GetDiscoveredDevice(strDeviceName, BUFFER_LENGTH, 1);
                while (ErrorCode == 0)
                {
                    ret[i++] = strDeviceName.ToString();
                    nLen = strDeviceName.Length;
                    strDeviceName.Remove(0, nLen);
                    ErrorCode = ITC_GetDiscoveredDevice(strDeviceName, BUFFER_LENGTH, 0);
                }

                if (ErrorCode == 259)
                    ErrorCode = 0;
            }
            catch (Exception ex)
            {
                InnerException = ex;
            }
            finally
            {
                ErrorHandler(ErrorCode, InnerException, DeviceUtilityException.MethodName.GetDiscoveredDevices);
            }

            return ret;
        }

        /// <summary>
        /// Starts a device utility session allowing selection of different system devices.
        /// </summary>
        /// 
        /// <param name="szXmlFileName">
        /// An XML file which specifies which services are available. The default file is
        /// Bluetooth/devices.xml
        /// </param>
        /// 
        /// <exception cref="DeviceUtilityException">
        /// If a correct XML file is specified or if a device services session cannot be
        /// initialized.
        /// </exception>
        /// 
        /// <see cref="DeviceUtility.Close"/>
        /// 
        public void Initialize(string szXmlFileName)
        {
            int ErrorCode = 0;
            Exception InnerException = null;

            try
            {
                ErrorCode = ITC_InitializeDeviceUtility(szXmlFileName);
            }
            catch (Exception ex)
            {
                InnerException = ex;
            }
            finally
            {
                ErrorHandler(ErrorCode, InnerException, DeviceUtilityException.MethodName.Initialize);
            }
        }

        /// <summary>
        /// Determine whether a bond is required for secure devices.
        /// </summary>
        /// 
        /// <param name="szDeviceName">
        /// The device name of the device to check.
        /// </param>
        /// 
        /// <exception cref="DeviceUtilityException">
        /// This method can throw a DeviceUtilityException if the Bluetooth device is
        /// not in range or is not turned on.
        /// </exception>
        /// 
        /// <returns>
        /// True if a bond is required, false otherwise.
        /// </returns>
        /// 
        public bool IsBondWithDeviceNeeded(string szDeviceName)
        {
            // ErrorCode is never assigned from the native call here. The native return value is
            // the yes/no answer itself, held in ret, so only a caught managed exception can make
            // ErrorHandler throw.
            int ErrorCode = 0;

            Exception InnerException = null;
            int ret = 0;
            try
            {
                // The native result is read as a boolean: 0 means no bond is needed, and any other
                // value means one is.
                ret = ITC_IsBondWithDeviceNeeded(szDeviceName);
            }
            catch (Exception ex)
            {
                InnerException = ex;
            }
            finally
            {
                DeviceUtility.ErrorHandler(ErrorCode, InnerException, DeviceUtilityException.MethodName.IsBondWithDeviceNeeded);
            }

            // Reached only when ErrorHandler did not throw. If the call threw, the exception
            // propagates and no value is returned.
            if (ret == 0)
                return false;
            return true;

        }

        /// <summary>
        /// Read the properties from a device
        /// </summary>
        /// 
        /// <param name="szDeviceName">
        /// The name of the device to read properties from
        /// </param>
        /// 
        /// <exception cref="DeviceUtilityException">
        /// If the device does not exist or is malformed.
        /// </exception>
        public void ReadDeviceProperties(string szDeviceName)
        {
            int ErrorCode = 0;
            Exception InnerException = null;

            try
            {
                ErrorCode = ITC_ReadDeviceProperties(szDeviceName);
            }
            catch (Exception ex)
            {
                InnerException = ex;
            }
            finally
            {
                ErrorHandler(ErrorCode, InnerException, DeviceUtilityException.MethodName.ReadDeviceProperties);
            }
        }

        /// <summary>
        /// Remove a device from the device services list.
        /// </summary>
        /// 
        /// <param name="szDeviceType">
        /// The device type to be removed.
        /// </param>
        /// <param name="szDeviceSubType">
        /// The device sub-type to be removed.
        /// </param>
        /// <param name="szDeviceName">
        /// The device name of the device to remove from the device list.
        /// </param>
        /// 
        /// <exception cref="DeviceUtilityException">
        /// If the device was not removed.
        /// </exception>
        /// 
        /// <see cref="DeviceUtility.AddDevice"/>
        /// 
        public void RemoveDevice(string szDeviceType, string szDeviceSubType, string szDeviceName)
        {
            int ErrorCode = 0;
            Exception InnerException = null;

            try
            {
                ErrorCode = ITC_RemoveDevice(szDeviceType, szDeviceSubType, szDeviceName);
            }
            catch (Exception ex)
            {
                InnerException = ex;
            }
            finally
            {
                ErrorHandler(ErrorCode, InnerException, DeviceUtilityException.MethodName.RemoveDevice);
            }
        }

        /// <summary>
        /// This function is used to save Device Utility changes to registry.
        /// </summary>
        /// 
        /// <exception cref="DeviceUtilityException">
        /// If the device services changes were not saved as should be.
        /// </exception>
        ///
        public void SaveChanges()
        {
            int ErrorCode = 0;
            Exception InnerException = null;

            try
            {
                ErrorCode = ITC_SaveDeviceUtilityChanges();
            }
            catch (Exception ex)
            {
                InnerException = ex;
            }
            finally
            {
                ErrorHandler(ErrorCode, InnerException, DeviceUtilityException.MethodName.SaveChanges);
            }
        }

        /// <summary>
        /// Send the device properties set down via the PLMD File Transfer service.
        /// </summary>
        /// 
        /// <param name="szDeviceName">
        /// The device name to send the properties for.
        /// </param>
        /// 
        /// <exception cref="DeviceUtilityException">
        /// If the device properties were not sent.
        /// </exception>
        /// 
        /// <see cref="DeviceUtility.SetDeviceProperty"/>
        /// 
        public void SendDeviceProperties(string szDeviceName)
        {
            int ErrorCode = 0;
            Exception InnerException = null;

            try
            {
                ErrorCode = ITC_SendDeviceProperties(szDeviceName);
            }
            catch (Exception ex)
            {
                InnerException = ex;
            }
            finally
            {
                ErrorHandler(ErrorCode, InnerException, DeviceUtilityException.MethodName.SendDeviceProperties);
            }
        }

        /// <summary>
        /// Set the specified device to be the active device.
        /// </summary>
        /// 
        /// <param name="szDeviceType">
        /// The device type of the device to set as active.
        /// </param>
        /// <param name="szDeviceSubType">
        /// The device sub-type of the device to set as active.
        /// </param>
        /// <param name="szDeviceName">
        /// The device name of the device to set as active.
        /// </param>
        /// 
        /// <exception cref="DeviceUtilityException">
        /// If the active device was not set.
        /// </exception>
        /// 
        /// <see cref="DeviceUtility.SetDefaultDevice"/>
        /// 
        public void SetActiveDevice(string szDeviceType, string szDeviceSubType, string szDeviceName)
        {
            int ErrorCode = 0;
            Exception InnerException = null;

            try
            {
                ErrorCode = ITC_SetActiveDevice(szDeviceType, szDeviceSubType, szDeviceName);
            }
            catch (Exception ex)
            {
                InnerException = ex;
            }
            finally
            {
                ErrorHandler(ErrorCode, InnerException, DeviceUtilityException.MethodName.SetActiveDevice);
            }
        }

        /// <summary>
        /// Set the default Bluetooth device. If no device name is given when calling functions
        /// in this API, the default device is used.
        /// </summary>
        /// 
        /// <param name="szDeviceType">
        /// The device type of the device to set as the default.
        /// </param>
        /// <param name="szDeviceSubType">
        /// The device sub-type of the device to set as the default.
        /// </param>
        /// <param name="szDeviceName">
        /// The device name of the device to set as the default.
        /// </param>
        /// 
        /// <exception cref="DeviceUtilityException">
        /// If the device was not set as the default.
        /// </exception>
        /// 
        /// <see cref="DeviceUtility.SetActiveDevice"/>
        /// 
        public void SetDefaultDevice(string szDeviceType, string szDeviceSubType, string szDeviceName)
        {
            int ErrorCode = 0;
            Exception InnerException = null;

            try
            {
                ErrorCode = ITC_SetDefaultDevice(szDeviceType, szDeviceSubType, szDeviceName);
            }
            catch (Exception ex)
            {
                InnerException = ex;
            }
            finally
            {
                ErrorHandler(ErrorCode, InnerException, DeviceUtilityException.MethodName.SetDefaultDevice);
            }
        }

        /// <summary>
        /// Set the value for a given device property. This is typically called prior to
        /// running SendDeviceProperties to send the new properties down via the PLMD
        /// File Transfer Service.
        /// </summary>
        /// 
        /// <param name="szDeviceName">
        /// The device name to set a property for.
        /// </param>
        /// <param name="propName">
        /// The property name to set.
        /// </param>
        /// <param name="szPropertyValue">
        /// The property value.
        /// </param>
        /// 
        /// <exception cref="DeviceUtilityException">
        /// If the device property was not set.
        /// </exception>
        /// 
        /// <see cref="DeviceUtility.GetDeviceProperty"/>
        /// <see cref="DeviceUtility.SendDeviceProperties"/>
        /// 
        public void SetDeviceProperty(string szDeviceName, PropertyName propName, string szPropertyValue)
        {
            int ErrorCode = 0;
            Exception InnerException = null;

            try
            {
                // The property name string is taken from the enum member name, exactly as in
                // GetDeviceProperty.
                ErrorCode = ITC_SetDeviceProperty(szDeviceName, propName.ToString(), szPropertyValue);
            }
            catch (Exception ex)
            {
                InnerException = ex;
            }
            finally
            {
                ErrorHandler(ErrorCode, InnerException, DeviceUtilityException.MethodName.SetDeviceProperty);
            }
        }

        /// <summary>
        /// This function tests the device and determines whether the device is online.
        /// </summary>
        /// 
        /// <param name="szDeviceType">
        /// The device type of the device to test.
        /// </param>
        /// <param name="szDeviceSubType">
        /// The device sub-type of the device to test.
        /// </param>
        /// <param name="szDeviceName">
        /// The device name of the device to test.
        /// </param>
        /// 
        /// <exception cref="DeviceUtilityException">
        /// If the test device operation did not complete.
        /// </exception>
        /// 
        public void TestDevice(string szDeviceType, string szDeviceSubType, string szDeviceName)
        {
            int ErrorCode = 0;
            Exception InnerException = null;

            try
            {
                ErrorCode = ITC_TestDevice(szDeviceType, szDeviceSubType, szDeviceName);
            }
            catch (Exception ex)
            {
                InnerException = ex;
            }
            finally
            {
                ErrorHandler(ErrorCode, InnerException, DeviceUtilityException.MethodName.TestDevice);
            }
        }

        #endregion


        /// <summary>
        /// Global error handler function.
        /// </summary>
        /// 
        /// <param name="errorCode">
        /// The native error code.
        /// </param>
        /// <param name="ex">
        /// The unhandled exception captured.
        /// </param>
        /// <param name="method">
        /// The Method ID.
        /// </param>
        /// 
        private static void ErrorHandler(int errorCode, Exception ex, DeviceUtilityException.MethodName method)
        {
            // Either condition alone is enough to throw. A native failure has a nonzero code and
            // no inner exception. A managed failure has an inner exception, and its code is
            // whatever was assigned before the throw, normally 0.
            if (errorCode != 0 || ex != null)
            {
                // The method identifier tells callers which wrapper failed, since every wrapper
                // raises the same exception type.
                throw new DeviceUtilityException(errorCode, ex, method);
            }
        }
    }  


    /// <summary>
    ///  DeviceUtility exception
    /// </summary>
    /// 
    public class DeviceUtilityException : Exception
    {
        /// <summary>
        /// This enumeration holds all possible methods.
        /// </summary>
        /// 
        public enum MethodName
        {
            /// <summary>
            /// Method used to launch the configuration utility.
            /// </summary>
            ControlPanel,
            /// <summary>
            /// Method used to add a device.
            /// </summary>
            AddDevice,
            /// <summary>
            /// Method used to automatically select a device.
            /// </summary>
            AutoSelectDevice,
            /// <summary>
            /// Method used to bond with a device.
            /// </summary>
            BondWithDevice,
            /// <summary>
            /// Method used to figure out if a device was recognized by the system
            /// </summary>
            CheckDevice,
            /// <summary>
            /// Method used to close the device services session.
            /// </summary>
            Close,
            /// <summary>
            /// Method used to discover Bluetooth devices.
            /// </summary>
            DiscoverDevices,
            /// <summary>
            /// Method used to obtain the default device.
            /// </summary>
            GetDefaultDevice,
            /// <summary>
            /// Method used to obtain the known device list.
            /// </summary>
            GetDevices,
            /// <summary>
            /// Method used to obtain configuration properties for a specified device.
            /// </summary>
            GetDeviceProperty,
            /// <summary>
            /// Method used to obtain the the device sub-types.
            /// </summary>
            GetDeviceSubtypes,
            /// <summary>
            /// Method used to obtain the the device types.
            /// </summary>
            GetDeviceTypes,
            /// <summary>
            /// Method used to obtain the the discovered device list.
            /// </summary>
            GetDiscoveredDevices,
            /// <summary>
            /// Method used to initialize a device services session.
            /// </summary>
            Initialize,
            /// <summary>
            /// Method used to figure out if a bond with a device is needed.
            /// </summary>
            IsBondWithDeviceNeeded,
            /// <summary>
            /// Method used to read the device properties.
            /// </summary>
            ReadDeviceProperties,
            /// <summary>
            /// Method used to remove a device.
            /// </summary>
            RemoveDevice,
            /// <summary>
            /// Method used to save Device Utility changes to registry.
            /// </summary>
            SaveChanges,
            /// <summary>
            /// Method used to send down device configuration properties.
            /// </summary>
            SendDeviceProperties,
            /// <summary>
            /// Method used to set the active device.
            /// </summary>
            SetActiveDevice,
            /// <summary>
            /// Method used to set the default device.
            /// </summary>
            SetDefaultDevice,
            /// <summary>
            /// Method used to set a property for a specified device.
            /// </summary>
            SetDeviceProperty,
            /// <summary>
            /// Method used to test the device.
            /// </summary>
            TestDevice
        }
        

        /// <summary>
        /// This field holds the error code.
        /// </summary>
        public int ErrorCode;
        
        /// <summary>
        /// This field holds the methodID.
        /// </summary>
        public MethodName Method;
        
        /// <summary>
        /// This field holds the inner exception.
        /// </summary>
        public Exception InnerException;

        /// <summary>
        /// This field holds the error message.
        /// </summary>
        public string Message;
        
        /// <summary>
        /// The DeviceUtilityException class constructor.
        /// </summary>
        /// 
        /// <param name="errorCode">
        /// The native error code.
        /// </param>
        /// <param name="innerException">
        /// The unhandled exception captured.
        /// </param>
        /// <param name="method">
        /// The Method ID.
        /// </param>
        /// 
        public DeviceUtilityException(int errorCode, Exception innerException, MethodName method)
            // A code of 0 here means the failure came only from a captured managed exception, so
            // no native code is included in the message. Otherwise the native code is appended in
            // decimal. For example, errorCode 5 gives "DeviceUtilityNativeErrorCode 5".
            : base(errorCode == 0 ? "DeviceUtilityException" : "DeviceUtilityNativeErrorCode " + errorCode.ToString(), innerException)
        {
            this.Message = base.Message;
            this.ErrorCode = errorCode;
            this.Method = method;
            // The message and wrapped exception are also passed to the base Exception
            // constructor. Callers may read these public fields to get the code, method and
            // wrapped exception.
            this.InnerException = innerException;
        }
    }
}
