/*
 * Reads and writes Windows registry values through Microsoft.Win32, with the hive chosen by a
 * RootKey enum value instead of a RegistryKey object. The public entry points GetString, GetInt
 * and SetStringValue turn that enum into the matching Registry hive field and hand off to
 * overloads that open the subkey, read or write it, and close it in a finally block. Read failures
 * never reach the caller; they come back as a false result or a fallback value ("" for strings, -1
 * for ints). The class keeps no state and has only static members.
 */
using Microsoft.Win32;
using System;
using System.Text;

namespace Intermec.DataCollection.RFID
{
  internal class MultiPlatformRegistry
  {
    /// <summary>
    /// Only the member chosen matters here; each switch below maps it to a Registry hive field, and
    /// the numbers themselves are never passed to any registry call in this file.
    /// </summary>
    public enum RootKey : uint
    { /*HKEY_CLASSES_ROOT*/
      ClassesRoot = 0x80000000,
      /*HKEY_CURRENT_USER*/
      CurrentUser = 0x80000001,
      /*HKEY_LOCAL_MACHINE */
      LocalMachine = 0x80000002,
      /*HKEY_USERS*/
      Users = 0x80000003
    }

    public enum RegType : uint
    {
      REG_BINARY = 0x00000000,
      REG_SZ = 0x00000001,
      REG_DWORD = 0x00000004,
    };

    /// <summary>
    /// A private constructor stops instances from being created.
    /// </summary>
    private MultiPlatformRegistry() { }

    public static bool IsCompactFrameworkPlatform
    {
      // Always false, so callers take their desktop registry path.
      get { return (false); }
    }

    internal static bool SetStringValue(RootKey rootKey, string keyName, string valueName, string sData)
    {
      try
      {
        RegistryKey aRootKey = null;
        // An enum value outside the four cases leaves aRootKey null, and the method returns false
        // without touching the registry.
        switch (rootKey)
        {
          case RootKey.ClassesRoot:
            aRootKey = Registry.ClassesRoot;
            break;
          case RootKey.CurrentUser:
            aRootKey = Registry.CurrentUser;
            break;
          case RootKey.LocalMachine:
            aRootKey = Registry.LocalMachine;
            break;
          case RootKey.Users:
            aRootKey = Registry.Users;
            break;
          default:
            break;
        }
        if (null == aRootKey)
          return false;

        return SetStringValue(aRootKey, keyName, valueName, sData);
      }
      catch { }
      // Reached when the hive is unknown or the private overload threw, for example because write
      // access was refused; that exception is swallowed here.
      return false;
    }
    //will create the registry path if necessary (desktop)
    private static bool SetStringValue(RegistryKey aRootKey, string keyName, string valueName, string sData)
    {
      bool bRes = false;
      RegistryKey aRegKey = null;
      try
      {
        //open the subkey for write access
        aRegKey = aRootKey.OpenSubKey(keyName, true);
        //If it does not exist write key (desktop only) create the path
        if (null == aRegKey)
        {
          // CreateSubKey builds every missing level of the path; the key is then reopened with
          // write access so SetValue can store the value.
          aRootKey.CreateSubKey(keyName);
          aRegKey = aRootKey.OpenSubKey(keyName, true);
        }
        //Assume the value is string (value type is not consistent between desktop and CF)
        aRegKey.SetValue(valueName, sData);
        // Only reached when SetValue did not throw; there is no catch here, so an exception still
        // runs the finally block and then goes up to the public wrapper.
        bRes = true;
      }
      finally
      {
        if (null != aRegKey)
          aRegKey.Close();
      }
      return (bRes);
    }

    /// <summary>
    /// Turns a string, DWORD (Int32) or binary value into text. A missing key or value makes
    /// OpenSubKey or GetValue yield null, and the next dereference throws; that is caught and gives
    /// false with sResult set to null.
    /// </summary>
    private static bool GetNormalizedValue(out string sResult, RegistryKey RegKey, string keyName, string valueName)
    {
      bool bRes = false;
      string sRes = null;
      RegistryKey _regKey = null;
      try
      {
        _regKey = RegKey.OpenSubKey(keyName);
        object oKey = (object)(_regKey.GetValue(valueName));
        bRes = true;
        switch (oKey.GetType().ToString())
        {
          case "System.String":
            sRes = (string)oKey;
            break;
          case "System.Int32":
            sRes = ((Int32)oKey).ToString();
            break;
          case "System.Byte[]":
            // Binary data is decoded as UTF-16 little-endian, so the bytes 0x41 0x00 become "A".
            sRes = System.Text.Encoding.Unicode.GetString(((byte[])oKey), 0, ((byte[])oKey).Length);
            break;
          default:
            bRes = false;
            break;
        }
      }
      catch (Exception eUnknown)
      {
        bRes = false;
      }
      finally
      {
        if (null != _regKey) _regKey.Close();
      }
      sResult = sRes;
      return (bRes);
    }

    /// <summary>
    /// Returns the CLR type name of the stored value, such as "System.Int32", or null when the key
    /// or value is missing.
    /// </summary>
    private static string GetValueType(RegistryKey RegKey, string keyName, string valueName)
    {
      string _RetValue = null;
      RegistryKey _regKey = null;
      try
      {
        _regKey = RegKey.OpenSubKey(keyName);
        Object _type = (_regKey.GetValue(valueName));
        _RetValue = _type.GetType().ToString();
      }
      catch (Exception eUnknown)
      {
      }
      finally
      {
        if (null != _regKey) _regKey.Close();
      }
      return _RetValue;
    }

    /// <summary>
    /// Gets registry string value
    /// </summary>
    /// <param name="aResult"></param>
    /// <param name="RegKey"></param>
    /// <param name="keyName"></param>
    /// <param name="valueName"></param>
    /// <returns></returns>
    public static bool GetValue(out string aResult, RegistryKey RegKey, string keyName, string valueName)
    {
      bool retValue = false;
      // Set before the try, so every failure path leaves the caller with "" and never with null.
      aResult = "";
      RegistryKey _regKey = null;
      try
      {
        _regKey = RegKey.OpenSubKey(keyName);
        if (_regKey != null)
        {
          object oKey = (object)(_regKey.GetValue(valueName));
          // Only values read back as System.String are accepted; a DWORD value fails this check
          // and leaves aResult as "".
          if (oKey.GetType() == aResult.GetType())
          {
            aResult = (string)oKey;
            retValue = true;
          }
        }
        else
        {
          retValue = false;
        }
      }
      catch (Exception eUnknown)
      {
        retValue = false;
      }
      finally
      {
        if (null != _regKey) _regKey.Close();
      }
      return (retValue);
    }

    /// <summary>
    /// Gets registry Int32 value
    /// </summary>
    /// <param name="aResult"></param>
    /// <param name="RegKey"></param>
    /// <param name="keyName"></param>
    /// <param name="valueName"></param>
    /// <returns></returns>
    public static bool GetValue(out int aResult, RegistryKey RegKey, string keyName, string valueName)
    {
      bool retValue = false;
      // -1 is the failure value that GetInt passes on to its callers.
      aResult = -1;

      RegistryKey _regKey = null;
      try
      {
        _regKey = RegKey.OpenSubKey(keyName);
        object oKey = (object)(_regKey.GetValue(valueName));
        // Boxing aResult gives System.Int32, which matches a REG_DWORD value as returned by
        // RegistryKey.GetValue.
        if (oKey.GetType() == ((System.Object)aResult).GetType())
        {
          aResult = (Int32)oKey;
          retValue = true;
        }
      }
      catch (Exception eUnknown)
      {
        retValue = false;
      }
      finally
      {
        if (null != _regKey)
          _regKey.Close();
      }
      return (retValue);
    }

    /// <summary>
    /// Gets registry byte array value
    /// </summary>
    /// <param name="aResult"></param>
    /// <param name="RegKey"></param>
    /// <param name="keyName"></param>
    /// <param name="valueName"></param>
    /// <returns></returns>
    public static bool GetValue(out byte[] aResult, RegistryKey RegKey, string keyName, string valueName)
    {
      bool retValue = false;
      // An empty array, not null, is what a caller gets back on failure.
      aResult = new byte[0];

      RegistryKey _regKey = null;
      try
      {
        _regKey = RegKey.OpenSubKey(keyName);
        object oKey = (object)(_regKey.GetValue(valueName));
        if (oKey.GetType() == (aResult).GetType())
        {
          aResult = (byte[])oKey;
          retValue = true;
        }
      }
      catch (Exception eUnknown)
      {
        retValue = false;
      }
      finally
      {
        if (null != _regKey)
          _regKey.Close();
      }
      return (retValue);
    }

    /// <summary>
    /// Never returns null: an unknown hive, a missing key or value, or a value that is not a string
    /// all give "". LogOptions.QueryOptionsStore calls ToUpper on the result directly, so it
    /// depends on this.
    /// </summary>
    public static string GetString(RootKey rootKey, string keyName, string valueName)
    {
      string sData = "";
      try
      {
        RegistryKey aRootKey = null;
        switch (rootKey)
        {
          case RootKey.ClassesRoot:
            aRootKey = Registry.ClassesRoot;
            break;
          case RootKey.CurrentUser:
            aRootKey = Registry.CurrentUser;
            break;
          case RootKey.LocalMachine:
            aRootKey = Registry.LocalMachine;
            break;
          case RootKey.Users:
            aRootKey = Registry.Users;
            break;
          default:
            break;
        }
        if (null == aRootKey)
          return sData;
        // The bool result is ignored; sData already holds "" whenever the read fails.
        GetValue(out sData, aRootKey, keyName, valueName);
      }
      catch { }
      return sData;
    }

    public static int GetInt(RootKey rootKey, string keyName, string valueName)
    {
      // Stays -1 unless a DWORD value is found and read.
      int iData = -1;
      try
      {
        RegistryKey aRootKey = null;
        switch (rootKey)
        {
          case RootKey.ClassesRoot:
            aRootKey = Registry.ClassesRoot;
            break;
          case RootKey.CurrentUser:
            aRootKey = Registry.CurrentUser;
            break;
          case RootKey.LocalMachine:
            aRootKey = Registry.LocalMachine;
            break;
          case RootKey.Users:
            aRootKey = Registry.Users;
            break;
          default:
            break;
        }
        if (null == aRootKey)
          return iData;
        GetValue(out iData, aRootKey, keyName, valueName);
      }
      catch { }
      return iData;
    }
  }
}
