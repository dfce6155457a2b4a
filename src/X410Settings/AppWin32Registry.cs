/*
 * Reads and writes Windows registry values as strings, DWORD integers and booleans. Reads tolerate
 * a null key or absent value by returning null or the caller's default. Booleans are stored as
 * DWORD 1 or 0 and read back through the integer reader, so any nonzero value reads as true.
 */
using Microsoft.Win32;

namespace X410Settings
{
    static class AppWin32Registry
    {
        public static string GetRegValueAsString(RegistryKey regKey, string strValueName)
        {
            // A null key also yields null here, so a missing key and a missing value both return
            // null.
            object? valueData = regKey?.GetValue(strValueName);

            if (valueData != null)
            {
                if (valueData is string[] strArr)
                {
                    // Multi-string values are joined, so ["a","b"] becomes "a\r\nb" on Windows.
                    return string.Join(Environment.NewLine, strArr);
                }
                else if (valueData is string strVal)
                {
                    return strVal;
                }
                else
                {
                    // A present value of another kind, such as a DWORD, returns empty rather than
                    // null.
                    return string.Empty;
                }
            }

            return null;
        }

        public static uint GetRegValueAsUInt32(RegistryKey regKey, string strValueName, uint uDefault)
        {
            uint ret = uDefault;

            object? valueData = regKey?.GetValue(strValueName);

            if (valueData != null)
            {
                try
                {
                    // The registry returns a DWORD as a boxed int, so it is unboxed as int first
                    // and then reinterpreted, turning -1 into 4294967295. Other kinds, such as a
                    // QWORD boxed as long, throw on unboxing and leave the default.
                    ret = (uint)(int)valueData;
                }
                catch { }
            }

            return ret;
        }

        public static bool GetRegValueAsBool(RegistryKey regKey, string strValueName, bool bDefault)
        {
            return GetRegValueAsUInt32(regKey, strValueName, bDefault ? (uint)1 : (uint)0) != 0;
        }

        public static void SetRegValueAsDWord_BOOL(RegistryKey regKey, string strValueName, bool bValue)
        {
            regKey.SetValue(strValueName, bValue ? (uint)1 : (uint)0, RegistryValueKind.DWord);
        }
        public static void SetRegValueAsDWord_UINT32(RegistryKey regKey, string strValueName, uint uValue)
        {
            regKey.SetValue(strValueName, uValue, RegistryValueKind.DWord);
        }

        public static void SetRegValueAsString(RegistryKey regKey, string strValueName, string strValue)
        {
            regKey.SetValue(strValueName, strValue, RegistryValueKind.String);
        }
    }
}
