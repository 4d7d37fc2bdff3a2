namespace Intermec.DataCollection
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Text;
    

    /// <summary>
    /// Holds utilities for handling device barcode scanner.
    /// </summary>
    class utilities
    {
        
        [System.Runtime.InteropServices.DllImport("coredll.dll")]
        private static extern int RegOpenKeyExW(uint hKey, string lpSubKey, int ulOptions, int samDesired, ref uint phkResult);
        
        [System.Runtime.InteropServices.DllImport("coredll.dll")]
        private static extern int RegQueryValueExW(uint hKey, string lpValueName, int lpReserved, ref int lpType, byte[] lpData, ref int lpcbData);

        [System.Runtime.InteropServices.DllImport("coredll.dll")]
        private static extern int RegCloseKey(uint hKey);

        /// <summary>Returns default device barcode scanner name.</summary>
        /// <param name="DefaultScannerName">A string that will be populated with the default name</param>
        public static void GetBCDeviceName(out string DefaultScannerName)
        {
            uint pInt = 0;
            // 0x80000002 is the HKEY_LOCAL_MACHINE root handle; a nonzero return means the key
            // could not be opened and nothing is read.
            if (RegOpenKeyExW(0x80000002, "Software\\Intermec\\ADCDevices", 0, 0, ref pInt) != 0)
                throw new System.ApplicationException("Default barcode scanner name not found");

            int type = 0;
            int count = 0;
            byte[] data = null;
            // first query gets the size, second one the value
            RegQueryValueExW(pInt, "", 0, ref type, data, ref count);
            // If the value is missing, count stays zero and the result becomes an empty string
            // without raising an error.
            data = new byte[count];
            RegQueryValueExW(pInt, "", 0, ref type, data, ref count);
            // The key is closed before decoding, so the handle is released even if GetString
            // throws.
            RegCloseKey(pInt);
            // The registry stores UTF-16, two bytes per character, so a 16-byte value such as
            // "default" plus its terminator decodes to eight characters, and the trailing
            // terminator is then trimmed from the string.
            DefaultScannerName = System.Text.Encoding.Unicode.GetString(data, 0, count).TrimEnd('\0');
        }

        /// <summary>Returns default device barcode scanner name.</summary>
        /// <returns>A string that will be returned with the default name</returns>
        public static string GetBCDeviceName()
        {
            uint pInt = 0;
            string DefaultScannerName = "";
            // Same lookup as the out-parameter overload, with the result returned instead; both
            // throw ApplicationException when the key cannot be opened.
            if (RegOpenKeyExW(0x80000002, "Software\\Intermec\\ADCDevices", 0, 0, ref pInt) == 0)
            {
                int type=0;
                int count=0;
                byte[] data = null;
                RegQueryValueExW(pInt, "", 0, ref type, data, ref count);
                data = new byte[count];
                RegQueryValueExW(pInt, "", 0, ref type, data, ref count);
                RegCloseKey(pInt);
                DefaultScannerName = System.Text.Encoding.Unicode.GetString(data, 0, count).TrimEnd('\0');
            }
            else
                throw new System.ApplicationException("Error retreiving barcode scanner name");
            return DefaultScannerName;
        }

    }
}
