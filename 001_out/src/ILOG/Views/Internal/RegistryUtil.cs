/*
 * Wraps registry reads and subkey deletion so each call opens a subkey, does one operation and
 * closes the subkey in a finally block. Read helpers fall back to null, "" or an empty array when
 * the path does not exist. The reading and deleting methods assert unrestricted RegistryPermission
 * so that callers lacking that permission can still use them.
 */
using System.Security.Permissions;
using Microsoft.Win32;

namespace ILOG.Views.Internal {

    /// <summary>
    /// The RegistryUtil class provides several helper methods to make registry
    /// access less verbose and to assert RegistryPermission.
    /// </summary>
    // CATEGORY{Internal}
    internal sealed class RegistryUtil {

        public static string
            GetDefaultRegistryValue(RegistryKey key, string path) {
            // An empty value name reads the key's default (unnamed) value.
            return GetRegistryValueAsString(key, path, "");
        }

        [RegistryPermission(SecurityAction.Assert, Unrestricted=true)]
        public static object
            GetRegistryValue(RegistryKey key, string path, string value) {
            // The parameter is reused for the opened subkey, which is null when the path does not
            // exist.
            key = key.OpenSubKey(path);
            if (key!=null) {
                try {
                    return key.GetValue(value);
                } finally {
                    key.Close();
                }
            } 
            return null;
        }

        public static string
            GetRegistryValueAsString(RegistryKey key,
                                     string path,
                                     string value) {
            // Turns a missing key or value into "" so callers need no null check.
            object v = GetRegistryValue(key, path, value);
            if (v==null) {
                return "";
            }
            return v.ToString();
        }

        [RegistryPermission(SecurityAction.Assert, Unrestricted=true)]
        public static string[]
            GetRegistrySubKeyNames(RegistryKey key,
                                   string path) {
            RegistryKey k = key.OpenSubKey(path);
            if (k!=null) {
                try {
                    return k.GetSubKeyNames();
                } finally {
                    k.Close();
                }
            }
            // A missing path gives an empty array, not null.
            return new string[0];
        }

        [RegistryPermission(SecurityAction.Assert, Unrestricted=true)]
        public static void RemoveKey(RegistryKey key,
                                     string path,
                                     string subkey) {
            // Opened writable because DeleteSubKeyTree needs write access; a missing path returns
            // quietly.
            key = key.OpenSubKey(path, true);
            if (key == null) {
                return;
            }
            try {
                key.DeleteSubKeyTree(subkey);
            } catch (System.Exception) {
                // Any failure to delete the subkey tree is ignored
            } finally {
                key.Close();
            }
            return;
        }
    }
}
