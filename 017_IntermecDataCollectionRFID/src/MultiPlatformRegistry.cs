/*
 * Reads and writes registry values through native calls into coredll.dll, the Windows CE system
 * library. GetString and GetInt share GetValue, which opens the key, asks for the value's size,
 * then reads it, and closes the handle when one was opened. SetStringValue opens or creates a key
 * and stores a null-terminated UTF-16 string. The read and write methods catch failures and report
 * them through their return value: an empty string, -1 or false.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Intermec.DataCollection.RFID
{
    internal class MultiPlatformRegistry
    {
        public enum RegType : uint
        {
            REG_BINARY = 0,
            REG_SZ = 1,
            REG_DWORD = 4
        }
        public enum RootKey : uint
        {
            /// <summary>
            /// These are the standard predefined Win32 root key handles, cast to uint and passed
            /// straight to RegOpenKeyEx and RegCreateKeyEx as the parent key.
            /// </summary>
            ClassesRoot = 0x80000000,
            CurrentUser = 0x80000001,
            LocalMachine = 0x80000002,
            Users = 0x80000003
        }
        private class WinApi
        {
            [DllImport("coredll.dll")]
            public static extern int RegOpenKeyEx(uint hKey,
                       string lpSubKey,
                       int ulOptions,
                       int samDesired,
                       ref UInt32 phkResult);

            [DllImport("coredll.dll")]
            static extern int RegCreateKeyEx(uint hKey,
                       string lpSubKey,
                       uint dwReserved,
                       string lpClass,
                       uint dwOptions,
                       int samDesired,
                       ref Object iDummy,
                       ref uint phkResult,
                       ref uint lpdwDisposition);

            [DllImport("coredll.dll")]
            public static extern int RegCloseKey(uint hKey);

            [DllImport("coredll.dll")]
            public static extern int RegQueryValueEx(
              uint hKey,
              string lpValueName,
              int lpReserved,
              out int lpType,
              byte[] lpData,
              ref int lpcbData);

            [DllImport("coredll.dll")]
            public static extern int RegSetValueEx(
               uint hKey,
               string lpValueName,
               int lpReserved,
               int lpType,
               byte[] lpData,
               int lpcbData);

            /// <summary>
            /// Supplies the unused arguments (no class, no options, no access mask). Any exception
            /// from the native call becomes -1, a non-zero result that callers treat as failure.
            /// </summary>
            public static int RegCreateKeyExWrapper(uint hKey, string lpSubKey, ref uint phkResult)
            {
                uint lpdwDisposition = 0;
                Object iDummy = null;
                try
                {
                    int ires = RegCreateKeyEx(hKey, lpSubKey, 0, null, 0, 0, ref iDummy, ref phkResult, ref lpdwDisposition);
                    return ires;
                }
                catch
                {
                }
                return -1;
            }
        }

        /// <summary>
        /// Private so the class is used only through its static members.
        /// </summary>
        private MultiPlatformRegistry()
        {
        }

        public static bool IsCompactFrameworkPlatform
        {
            get
            {
                // Detects the CE platform by the presence of the system library at its CE path.
                if (File.Exists(@"\Windows\coredll.dll"))
                    return true;

                return false;
            }
        }

        public static string GetString(RootKey rootKey, string keyName, string valueName)
        {
            // An empty string means the value was missing, empty or unreadable, and a stored empty
            // string looks the same.
            string sz = "";
            try
            {
                byte[] value = GetValue(rootKey, keyName, valueName);
                if (value != null)
                {
                    // Decodes the whole value and removes the trailing UTF-16 null terminator.
                    sz = Encoding.Unicode.GetString(value, 0, value.Length).TrimEnd('\0');
                }
            }
            catch
            {
            }
            return sz;
        }
        public static int GetInt(RootKey rootKey, string keyName, string valueName)
        {
            // -1 is returned when the value is missing or shorter than four bytes, since
            // BitConverter then throws and the catch keeps -1. A stored -1 therefore looks the
            // same as a failure.
            int i = -1;
            try
            {
                byte[] value = GetValue(rootKey, keyName, valueName);
                if (value != null)
                {
                    i = BitConverter.ToInt32(value, 0);
                }
            }
            catch
            {
            }
            return i;
        }
        private static byte[] GetValue(RootKey rootKey, string keyName, string valueName)
        {
            byte[] value = null;
            uint hkey = 0;
            try
            {
                int res = WinApi.RegOpenKeyEx((uint)rootKey,
                                                keyName,
                                                0,
                                                0,
                                                ref hkey);

                if (res == 0)
                {
                    int dataType;
                    int dataLength = 0;

                    // The first call passes a null buffer only to learn the value's byte length.
                    // Its return code is not checked, so a missing value leaves the length at 0
                    // and GetValue returns null.
                    WinApi.RegQueryValueEx(hkey,
                                                valueName,
                                                0,
                                                out dataType,
                                                null,
                                                ref dataLength);

                    if (dataLength != 0)
                    {
                        value = new byte[dataLength];
                        // The second call fills the buffer sized by the first. For example, a
                        // 4-character REG_SZ written by SetStringValue reports 10 bytes,
                        // terminator included.
                        WinApi.RegQueryValueEx(hkey,
                                                    valueName,
                                                    0,
                                                    out dataType,
                                                    value,
                                                    ref dataLength);
                    }
                }
            }
            finally
            {
                // A handle of 0 means the open failed, so only a real handle is closed.
                if (hkey != 0)
                {
                    WinApi.RegCloseKey(hkey);
                }
            }
            return value;
        }
        internal static bool SetStringValue(RootKey rootKey, string keyName, string valueName, string sData)
        {
            bool bRet = false;
            uint hkey = 0;
            try
            {
                int res = WinApi.RegOpenKeyEx((uint)rootKey,
                                                keyName,
                                                0,
                                                0,
                                                ref hkey);

                // If opening fails, the key is created and then opened again, so hkey holds a
                // handle from RegOpenKeyEx before the write.
                if (res != 0)
                {
                    res = WinApi.RegCreateKeyExWrapper((uint)rootKey,
                                                        keyName,
                                                        ref hkey);
                    res = WinApi.RegOpenKeyEx((uint)rootKey,
                                                keyName,
                                                0,
                                                0,
                                                ref hkey);
                }

                if ((res == 0) && hkey != 0)
                {
                    // Lengths are counted in UTF-16 chars. For example, "COM1" gives len 4 and a
                    // 10-byte buffer whose last two bytes stay zero as the terminator. A null
                    // sData throws here and the catch returns false.
                    int len = sData.Length;
                    //this is a rejection criteria, MaxManaged Path is 256
                    if ((len >= 0) && (len <= 255))
                    {
                        //this is the number of bytes to hold the Unicode String
                        //plus 2 bytes for the null termination
                        byte[] data = new byte[(len + 1) * 2];

                        //Convert the managed string to a unicode byte array
                        Encoding.Unicode.GetBytes(sData, 0, sData.Length, data, 0);

                        //actually set the key:value
                        res = WinApi.RegSetValueEx(hkey, valueName, 0, (int)RegType.REG_SZ, data, data.Length);

                        // Only a zero result from RegSetValueEx counts as success. Strings over
                        // 255 chars skip the write and leave bRet false.
                        bRet = (res == 0) ? true : false;
                    }
                }
            }
            catch
            {
                bRet = false;
            }
            finally
            {
                if (hkey != 0)
                {
                    WinApi.RegCloseKey(hkey);
                }
            }
            return bRet;
        }
    }
}
