using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Selvivex.CrazyConcentration
{
    /// <summary>
    /// Static helper class to read and write registry entries.
    /// </summary>
    public class Registry
    {
        /// <summary>
        /// Enumeration of all predefined registry keys.
        /// </summary>
        public enum RootKey : uint
        {
            // Defined in WinReg.h
            ClassesRoot = 0x80000000,
            /// <summary>
            /// These are the predefined HKEY handle values, passed as the hKey argument after a
            /// cast to uint.
            /// </summary>
            CurrentUser = 0x80000001,
            LocalMachine = 0x80000002,
            Users = 0x80000003,
        }

        #region Enums
        /// <summary>
        /// Declaration order gives REG_NONE = 0 through REG_MULTI_SZ = 7, which are the type codes
        /// passed to RegSetValueEx. Do not reorder.
        /// </summary>
        public enum RegType
        {
            REG_NONE,
            REG_SZ,
            REG_EXPAND_SZ,
            REG_BINARY,
            REG_DWORD,
            REG_DWORD_BIG_ENDIAN,
            REG_LINK,
            REG_MULTI_SZ
        }

        /// <summary>
        /// REG_ERROR (0) is not returned by the API. It is the "nothing reported" starting value. 1
        /// and 2 match the API's disposition codes.
        /// </summary>
        public enum RegDisposition
        {
            REG_ERROR = 0,
            REG_CREATED_NEW_KEY,
            REG_OPENED_EXISTING_KEY
        }

        public enum RegRights
        {
            KEY_ALL_ACCESS = 0x000F003F
        }

        public enum RegOption
        {
            REG_OPTION_NON_VOLATILE,
            REG_OPTION_VOLATILE
        }
        #endregion

        #region Construction
        private Registry()
        {
        }
        #endregion

        #region Use
        /// <summary>
        /// Returns a string from the registry.
        /// </summary>
        /// <param name="rootKey">Key rooted at one of the following: <EM>Current User</EM>, <EM>Local Machine</EM>, <EM>Class</EM>, or
        /// <EM>Users</EM>.</param>
        /// <param name="keyName">Name of the key to look under.  The key is opened readonly.</param>
        /// <param name="valueName">The name of the value to read in from the key.</param>
        /// <returns>A <EM>string</EM> representing the value.</returns>
        public static string GetString(RootKey rootKey, string keyName, string valueName)
        {
            // Stays "" when the key or value is missing or the read fails. The bytes are decoded
            // as UTF-16. Values written by SetString have no terminator and read back unchanged. A
            // value stored with a trailing null keeps it as a final '\0' character.
            string desiredValue = "";

            try
            {
                // Call the overloaded method to get the value.
                byte[] value = GetValue(rootKey, keyName, valueName);
                if (value != null)
                {
                    // Convert the Unicode byte[] to a string.
                    desiredValue = Encoding.Unicode.GetString(value, 0, value.Length);
                }
            }
            catch
            {
                // Eat any exceptions and simply return the empty string.
            }

            // Return the value.
            return desiredValue;
        }

        /// <summary>
        /// Returns an int from the registry.
        /// </summary>
        /// <param name="rootKey">Key rooted at one of the following: <EM>Current User</EM>, <EM>Local Machine</EM>, <EM>Class</EM>, or
        /// <EM>Users</EM>.</param>
        /// <param name="keyName">Name of the key to look under.  The key is opened readonly.</param>
        /// <param name="valueName">The name of the value to read in from the key.</param>
        /// <returns>An <EM>int</EM> representing the value.</returns>
        public static int GetInt(RootKey rootKey, string keyName, string valueName)
        {
            // Reads the first 4 bytes. A value shorter than 4 bytes throws and yields 0, the same
            // as a missing value.
            int desiredValue = 0;

            try
            {
                // Call the overloaded method to get the value.
                byte[] value = GetValue(rootKey, keyName, valueName);
                if (value != null)
                {
                    // Convert the bytes to an int.
                    desiredValue = BitConverter.ToInt32(value, 0);
                }
            }
            catch
            {
                // Eat any exceptions and simply return zero.
            }

            // Return the value.
            return desiredValue;
        }

        /// <summary>
        /// Returns an long from the registry.
        /// </summary>
        /// <param name="rootKey">Key rooted at one of the following: <EM>Current User</EM>, <EM>Local Machine</EM>, <EM>Class</EM>, or
        /// <EM>Users</EM>.</param>
        /// <param name="keyName">Name of the key to look under.  The key is opened readonly.</param>
        /// <param name="valueName">The name of the value to read in from the key.</param>
        /// <returns>An <EM>long</EM> representing the value.</returns>
        public static long GetLong(RootKey rootKey, string keyName, string valueName)
        {
            // Needs at least 8 bytes. A 4-byte DWORD makes ToInt64 throw, so it reads as 0, just
            // like a missing value.
            long desiredValue = 0;

            try
            {
                // Call the overloaded method to get the value.
                byte[] value = GetValue(rootKey, keyName, valueName);
                if (value != null)
                {
                    // Convert the bytes to a long.
                    desiredValue = BitConverter.ToInt64(value, 0);
                }
            }
            catch
            {
                // Eat any exceptions and simply return zero.
            }

            // Return the value.
            return desiredValue;
        }
        /// <summary>
        /// Sets an integer value in the registry.
        /// </summary>
        /// <param name="rootKey">Key rooted at one of the following: <EM>Current User</EM>, <EM>Local Machine</EM>, <EM>Class</EM>, or
        /// <EM>Users</EM>.</param>
        /// <param name="keyName">Name of the key to write under.</param>
        /// <param name="valueName">The name of the value to write into the key.</param>
        /// <param name="intValue">The integer value to set.</param>
        public static void SetInt(RootKey rootKey, string keyName, string valueName, int intValue)
        {
            try
            {
                // Make sure the key we want to set exists.
                RegDisposition disp = RegDisposition.REG_ERROR;
                // This only makes sure the key exists. The disposition is ignored, and SetValue
                // reopens the key by name.
                CreateKey(rootKey, keyName, ref disp);

                // Turn the int into a byte array.
                byte[] byteArray = BitConverter.GetBytes(intValue);

                // Call our overloaded version to write it in.
                SetValue(rootKey, keyName, valueName, RegType.REG_DWORD, byteArray);
            }
            catch
            {
                // Eat exceptions.
            }
        }

        /// <summary>
        /// Sets a long value in the registry.
        /// </summary>
        /// <param name="keyName">Name of the key to write under.</param>
        /// <param name="rootKey">Key rooted at one of the following: <EM>Current User</EM>, <EM>Local Machine</EM>, <EM>Class</EM>, or
        /// <EM>Users</EM>.</param>
        /// <param name="valueName">The name of the value to write into the key.</param>
        /// <param name="longValue">The long value to set.</param>
        public static void SetLong(RootKey rootKey, string keyName, string valueName, long longValue)
        {
            try
            {
                // Make sure the key we want to set exists.
                RegDisposition disp = RegDisposition.REG_ERROR;
                // Stored as 8 bytes of REG_BINARY, since this enum has no 64-bit DWORD type.
                // GetLong reads it back in the same byte order.
                CreateKey(rootKey, keyName, ref disp);

                // Turn the long into a byte array.
                byte[] byteArray = BitConverter.GetBytes(longValue);

                // Call our overloaded version to write it in.
                SetValue(rootKey, keyName, valueName, RegType.REG_BINARY, byteArray);
            }
            catch
            {
                // Eat exceptions.
            }
        }

        /// <summary>
        /// Sets a string value in the registry.
        /// </summary>
        /// <param name="rootKey">Key rooted at one of the following: <EM>Current User</EM>, <EM>Local Machine</EM>, <EM>Class</EM>, or
        /// <EM>Users</EM>.</param>
        /// <param name="keyName">Name of the key to write under.</param>
        /// <param name="valueName">The name of the value to write into the key.</param>
        /// <param name="stringValue">The string value to set.</param>
        public static void SetString(RootKey rootKey, string keyName, string valueName, string stringValue)
        {
            try
            {
                // Make sure the key we want to set exists.
                RegDisposition disp = RegDisposition.REG_ERROR;
                // BitConverter/Encoding output is written with no terminating null, e.g. "ab" is
                // stored as 4 bytes.
                CreateKey(rootKey, keyName, ref disp);

                // Turn the string into a Unicode byte array.
                byte[] byteArray = Encoding.Unicode.GetBytes(stringValue);

                // Call our overloaded version to write it in.
                SetValue(rootKey, keyName, valueName, RegType.REG_SZ, byteArray);
            }
            catch
            {
                // Eat exceptions.
            }
        }
        #endregion

        /// <summary>
        /// Helper class containing WinCE API's used.
        /// </summary>
        private class WinApi
        {
            /// <summary>
            /// Every call returns a Win32 error code, where 0 means success. When RegQueryValueEx
            /// is given a null data buffer, it only writes the required byte count to lpcbData.
            /// </summary>
            [DllImport("coredll.dll")]
            internal static extern int RegOpenKeyEx(uint hKey, string lpSubKey, int ulOptions, int samDesired,
                                                    out uint phkResult);
            [DllImport("coredll.dll")]
            internal static extern int RegCloseKey(uint hKey);
            [DllImport("coredll.dll")]
            internal static extern int RegQueryValueEx(uint hKey, string lpValueName, int lpReserved, out int lpType,
                                                       byte[] lpData, ref int lpcbData);
            [DllImport("coredll.dll")]
            internal static extern int RegSetValueEx(uint hKey, string lpValueName, int Reserved, 
                                                     int dwType, byte[] lpData, int cbData);
            [DllImport("coredll.dll")]
            internal static extern int RegCreateKeyEx(uint hKey, string lpSubKey, int Reserved, IntPtr lpClass,
                                                      int dwOptions, int samDesired, int lpSecurityAttributes, ref uint phkResult,
                                                      ref int lpdwDisposition);
        }

        /// <summary>
        /// Returns a byte array value from the registry.
        /// </summary>
        /// <param name="rootKey">Key rooted at one of the following: <EM>Current User</EM>, <EM>Local Machine</EM>, <EM>Class</EM>, or
        /// <EM>Users</EM>.</param>
        /// <param name="keyName">Name of the key to look under.  The key is opened readonly.</param>
        /// <param name="valueName">The name of the value to read in from the key.</param>
        /// <returns>A <EM>byte[]</EM> representing the value.</returns>
        private static byte[] GetValue(RootKey rootKey, string keyName, string valueName)
        {
            // Assume failure.
            byte[] desiredValue = null;
            // hKey starts at 0, so the finally block closes a handle only if one was actually
            // opened.
            uint hKey = 0;

            try
            {
                // Attempt to open the key.
                if (WinApi.RegOpenKeyEx((uint)rootKey, keyName, 0, 0, out hKey) == 0)
                {
                    int keyType;

                    // Figure out how big the buffer must be.
                    int keySize = 0;
                    // The size query's result is not checked. A missing value leaves keySize at 0,
                    // and the method returns null.
                    WinApi.RegQueryValueEx(hKey, valueName, 0, out keyType, null, ref keySize);

                    // Only do the real call if it has data.
                    if (keySize != 0)
                    {
                        // Make the buffer the proper size and call again to read the value.
                        desiredValue = new byte[keySize];
                        // A zero-length value returns null, not an empty array.
                        WinApi.RegQueryValueEx(hKey, valueName, 0, out keyType, desiredValue, ref keySize);

                    }
                }
            }
            finally
            {
                // Make sure we clean up the handle.
                if (hKey != 0)
                {
                    WinApi.RegCloseKey(hKey);
                }
            }

            // Return the value.
            return desiredValue;
        }

        /// <summary>
        /// Sets a Byte array value in the registry.
        /// </summary>
        /// <param name="rootKey">Key rooted at one of the following: <EM>Current User</EM>, <EM>Local Machine</EM>, <EM>Class</EM>, or 
        /// <EM>Users</EM>.</param>
        /// <param name="keyName">Name of the key to write under.</param>
        /// <param name="valueName">The name of the value to write into the key.</param>
        /// <param name="type">The type of data being set.</param>
        /// <param name="data">The byte array of data to set.</param>
        private static void SetValue(RootKey rootKey, string keyName, string valueName, RegType type, byte[] data)
        {
            // The key must already exist, which is why the Set* methods call CreateKey first. If
            // opening fails, nothing is written and no error reaches the caller.
            uint hKey = 0;

            try
            {
                // Attempt to open the key.
                if (WinApi.RegOpenKeyEx((uint)rootKey, keyName, 0, 0, out hKey) == 0)
                {
                    // data must be non-null. Otherwise data.Length throws, and the public setters
                    // swallow the exception.
                    WinApi.RegSetValueEx(hKey, valueName, 0, (int)type, data, data.Length);
                }
            }
            finally
            {
                // Make sure we clean up the handle.
                if (hKey != 0)
                {
                    WinApi.RegCloseKey(hKey);
                }
            }
        }

        /// <summary>
        /// Creates a new key with the specified name under the root specified if it doesn't already exist.
        /// </summary>
        /// <param name="rootKey">Key rooted at one of the following: <EM>Current User</EM>, <EM>Local Machine</EM>, <EM>Class</EM>, or
        /// <EM>Users</EM>.</param>
        /// <param name="keyName">Name of the key to create or open.</param>
        /// <param name="disposition">A value describing what action was taken.</param>
        private static void CreateKey(RootKey rootKey, string keyName, 
            ref RegDisposition disposition)
        {
            // disposition is left unchanged if the call fails or reports an unknown code, which is
            // why callers start it at REG_ERROR. The handle is closed at once, so creating the key
            // is the only lasting effect.
            uint hKey = 0;
            int disp = 0;

            try
            {
                // Attempt to open/create the key.
                if (WinApi.RegCreateKeyEx((uint)rootKey, keyName, 0, IntPtr.Zero, 0, (int)RegRights.KEY_ALL_ACCESS,
                                          0, ref hKey, ref disp) == 0)
                {
                    if (disp == (int) RegDisposition.REG_CREATED_NEW_KEY)
                    {
                        disposition = RegDisposition.REG_CREATED_NEW_KEY;
                    }
                    else if (disp == (int)RegDisposition.REG_OPENED_EXISTING_KEY)
                    {
                        disposition = RegDisposition.REG_OPENED_EXISTING_KEY;
                    }
                }
            }
            finally
            {
                // Make sure we clean up the handle.
                if (hKey != 0)
                {
                    WinApi.RegCloseKey(hKey);
                }
            }
        }

    }

}
