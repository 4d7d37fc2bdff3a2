using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;



/// <summary>
///  Summary description for MultiPlatformRegistry.
/// </summary>
/// 

namespace Intermec.DataCollection.RFID
{
	/// <summary>
	///  This class wraps some stanadard Windows API calls to the registry.  Applications will be able to call Win32 - 
	///  like functions that will work trnasparently on eVC++ and eMbeddedVisual studio .net.  Specialized for lcoal systems and sting and integer
	///  registry values
	/// </summary>

	internal class MultiPlatformRegistry
	{
		/// <summary>
		/// Registry Value types supported by Intermec Registry Code
		/// </summary>

		public enum RegType : uint
		{
			/// <summary>
			/// Only these three value types are named here; GetValue returns the raw bytes whatever
			/// type the registry reports, so callers pick the decoding.
			/// </summary>
			REG_BINARY = 0,
			REG_SZ = 1,				// NULL terminated string
			REG_DWORD = 4
		}

    


		/// <summary>
		/// Registry root keys
		/// </summary>

		public enum RootKey: uint
		{
			/// <summary>
			/// These are the predefined registry handles passed straight to RegOpenKeyEx as the
			/// parent key.
			/// </summary>
			ClassesRoot		= 0x80000000,
			CurrentUser		= 0x80000001,
			LocalMachine	= 0x80000002,
			Users           = 0x80000003
		}


		/// <summary>
		/// Do not create an instance of this clas (ciontructor is private and not public
		/// </summary>

		private MultiPlatformRegistry()
		{
		}


		/// <summary>
		/// Determine if .net CF is executing
		/// </summary>
 
		public static bool IsCompactFrameworkPlatform
		{
			get
			{
				// The platform is detected by the presence of coredll.dll in \Windows, the library
				// all registry imports below are bound to.
				if (File.Exists(@"\Windows\coredll.dll"))
				{
					return(true);
				}
				return(false);
            
			}
		}
		/// <summary>
		/// router to the platform dependent GetString.  Attempts to get sgring data for CF or for VC
		/// </summary>
	
		public static string GetString(RootKey rootKey, string keyName, string valueName)
		{
			string	sData = "";
			try
			{
				byte[]	barray = GetValue(rootKey, keyName, valueName);
				if (barray != null)
				{
					// The whole buffer is decoded and trailing UTF-16 nulls are removed; for "AB\0"
					// (6 bytes) the result is "AB".
					sData = System.Text.Encoding.Unicode.GetString(barray, 0, barray.Length).TrimEnd('\0');  
				}
			}
			catch
			{
			}
			// A missing key, missing value or any failure yields an empty string, never null, so
			// callers can call ToUpper on the result.
			return(sData);
		}

		/// <summary>
		/// API to read an integer from the platform regsitry.
		/// </summary>
	
		public static int GetInt(RootKey rootKey, string keyName, string valueName)
		{
			// -1 is returned when the value is missing or cannot be read, so a stored -1 cannot be
			// told apart from a missing value.
			int		n = -1;

			try
			{
				byte[]	barray = GetValue(rootKey, keyName, valueName);
				if (barray != null)
				{
					// Reads the first four bytes little-endian; a value shorter than four bytes
					// throws and falls back to -1.
					n = BitConverter.ToInt32(barray, 0);
				}
			}
			catch
			{
			}
			return(n);
		}


		/// <summary>
		/// Mechanism to common up registry item read.  Uses WIn32 Registry management API
		/// </summary>

		private static byte[] GetValue(RootKey rootKey, string keyName, string valueName)
		{
			byte[] barray = null;
			// Zero means no key was opened; the finally block relies on this to skip RegCloseKey.
			UInt32 hkResult = 0;
			try
			{
				// determine the key to use
				if (WinApi.RegOpenKeyEx((uint)rootKey , keyName , 0, 0, ref hkResult) == 0)
				{
					int dWType;
					int dWSize = 0;

					//  determine size of return data
					WinApi.RegQueryValueEx(hkResult, valueName, 0, out dWType, null, ref dWSize);
					// A zero-size or missing value leaves the result null, which GetString and
					// GetInt treat as not found.
					if (dWSize != 0)
					{
						//fill with data
						barray = new byte[dWSize];
						// The second query fills the buffer; its return code is not checked, so on
						// failure the caller gets a zeroed buffer.
						WinApi.RegQueryValueEx(hkResult, valueName, 0, out dWType, barray , ref dWSize);
					}
				}
			}
			finally
			{
				// close registry key handle
                if (hkResult != 0)
				{
					WinApi.RegCloseKey(hkResult);
				}
			}
			return(barray);
		}

		internal static bool SetStringValue(MultiPlatformRegistry.RootKey rootKey, string keyName, string valueName, string sData)
		{
			bool
				bRetVal = false;
			uint
				phkResult = 0;
		
			int
				nRegErrResult;
		
			try
			{
				// determine the key to use
				nRegErrResult = WinApi.RegOpenKeyEx((uint)rootKey , keyName , 0, 0, ref phkResult);
				if (nRegErrResult != 0)
				{
					// When the key cannot be opened it is created and then opened again; only the
					// result of the reopen decides whether the write goes ahead.
					nRegErrResult = WinApi.RegCreateKeyExWrapper((uint)rootKey, keyName, ref phkResult);
                    nRegErrResult = WinApi.RegOpenKeyEx((uint)rootKey, keyName, 0, 0, ref phkResult);
                    
				}
				if (nRegErrResult == 0 && phkResult != 0)
				{
					int iSize = sData.Length;
					// Strings longer than 255 characters are not written and the method returns
					// false.
					if (iSize >= 0 && iSize <= 255)
					{
						// to terminate the string we will add a UNICODE null
						// due to the nature of the encoding library this will reveal 2 bytes
						byte[] bArraySetString = new Byte[(2 * (iSize+1)) ];
						System.Text.Encoding.Unicode.GetBytes(sData, 0, sData.Length, bArraySetString, 0); 
                        
						nRegErrResult = WinApi.RegSetValueEx(phkResult , valueName , 0 , (int)RegType.REG_SZ , bArraySetString , bArraySetString.Length); 
						bRetVal = (nRegErrResult == 0 ? true: false);
					}
				}
			}
			catch
			{
				bRetVal = false;
			}
			finally
			{
				// close registry key handle
				if (phkResult != 0)
				{
					// The handle is closed on every path, including failed writes and exceptions.
					WinApi.RegCloseKey(phkResult);
				}
			}
			return (bRetVal);
		}

     
		/// <summary>
		/// Internal class to definitions of registry API used for CF and VC compiles
		/// </summary>

		private class WinApi
		{
			/// <summary> 
			/// Reg Open Key API imported for CF and VC .net platform manipulaitons 
			/// </summary>

			[ DllImport("coredll.dll")]
				public static extern int RegOpenKeyEx(UInt32 hKey, string lpSubKey, int ulOptions, int samDesired, ref UInt32 phkResult);


			/// <summary>
			/// Registry create API imported for CFand VC .net platform manipulations
			/// </summary>

			[ DllImport("coredll.dll")] 
				private static extern int RegCreateKeyEx(uint hKey, string lpSubKey, uint dwReserved, string lpClass, uint dwOptions,	int samDesired, IntPtr lpSecurityAttributes, ref uint phkResult, ref uint lpdwDisposition);


		
			/// <summary>
			/// reg API done to close a registry object
			/// </summary>

			[ DllImport("coredll.dll")]
				public static extern int RegCloseKey(uint hKey);


		
			/// <summary>
			/// Registry Query API import for CF and VC .net platform manipulations
			/// </summary>

			[ DllImport("coredll.dll") ]
				public static extern int RegQueryValueEx(UInt32 hKey, string lpValueName, int lpReserved, out int lpType, byte [] lpData, ref int lpcbData);


			/// <summary>
			/// Wraps the private import so a marshalling exception becomes a -1 return instead of
			/// propagating to SetStringValue.
			/// </summary>
			public static int RegCreateKeyExWrapper(UInt32 hKey, string lpSubKey, ref UInt32 phkResult)
			{
				uint
					lpdwDisposition = 0;
				object
					iDummy = null;
				try
				{
					// Zero options and zero access rights are passed; the disposition output is
					// never read.
					int iErrRetVal = RegCreateKeyEx (hKey, lpSubKey, 0, null, 0, 0, IntPtr.Zero, ref phkResult, ref lpdwDisposition);
					return(iErrRetVal);
				}
				catch
				{
                   
				}
				return (-1);

			}

			/// <summary>
			/// Registry set value API for CF and VC.net platofrm .net manipulations.
			/// </summary>
	

			[ DllImport("coredll.dll") ]
				public static extern int RegSetValueEx(UInt32 hKey, string lpValueName, int lpReserved, int lpType, byte [] lpData, int lpcbData);

		}
	}
}
