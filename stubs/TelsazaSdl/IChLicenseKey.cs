// Stand-in for the TelsazaSdl licensing library (its licence key and device ID helpers): only the
// members the program calls. Its licence server always refuses; see LicenseKeyHelper.
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace TelsazaSdl
{
    public static class IChLicenseKey
    {
        public enum EnumBlobType
        {
            LicenseKey,
            LicenseActivationCode
        }

        /// <summary>
        /// This device's ID: the first 16 bytes of a SHA-256 of the machine name, the same on every call.
        /// </summary>
        public static byte[] GetThisDeviceId()
        {
            return SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName)).Take(16).ToArray();
        }

        /// <summary>
        /// Takes all white space out (a code pasted from an email wraps).
        /// </summary>
        public static string FormatLicenseActivationCode(string strCode)
        {
            return string.Concat(strCode.Where(ch => !char.IsWhiteSpace(ch)));
        }

        /// <summary>
        /// An activation code is groups of letters and digits joined by '-'; a licence key is Base64
        /// text; anything else gives null.
        /// </summary>
        public static EnumBlobType? GetLicenseBlobType(string strBlob)
        {
            if (Regex.IsMatch(strBlob, "^[A-Za-z0-9]+(-[A-Za-z0-9]+)+$")) return EnumBlobType.LicenseActivationCode;
            if (strBlob.Length > 0 && Convert.TryFromBase64String(strBlob, new byte[strBlob.Length], out _)) return EnumBlobType.LicenseKey;
            return null;
        }

        /// <summary>
        /// The number before the first '.' ("5.0.0" gives 5).
        /// </summary>
        public static int ExtractMajorVersionNumber(string strVersion)
        {
            return int.Parse(strVersion.Split('.')[0]);
        }
    }
}
