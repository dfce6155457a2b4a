// Stand-in for the TelsazaSdl licensing library's activation calls and its licence server, which
// can't be had. The server always refuses: no key or code ever passes.
using System;
using System.Threading.Tasks;

namespace TelsazaSdl
{
    public static class LicenseKeyHelper
    {
        private const string _CONST_strServerRefusedMsg = "The license server refused the activation.";

        /// <summary>
        /// Applies an activation code or a licence key, whichever the code is.
        /// </summary>
        public static async Task<IChLicenseKey.EnumBlobType> ApplyLicenseAsync(string strUserId, string strLicenseId,
            string strCode, string strProduct, string strVersion, uint uProductId)
        {
            strCode = IChLicenseKey.FormatLicenseActivationCode(strCode ?? string.Empty);
            switch (IChLicenseKey.GetLicenseBlobType(strCode))
            {
                case IChLicenseKey.EnumBlobType.LicenseActivationCode:
                    await ApplyLicenseActivationCodeAsync(strCode, strUserId, strLicenseId, strProduct, strVersion, uProductId);
                    return IChLicenseKey.EnumBlobType.LicenseActivationCode;
                case IChLicenseKey.EnumBlobType.LicenseKey:
                    ApplyLicenseKey(strCode, strUserId, strLicenseId, strProduct, strVersion, uProductId);
                    return IChLicenseKey.EnumBlobType.LicenseKey;
                default:
                    throw new ArgumentException("Unknown license activation code.", nameof(strCode));
            }
        }

        public static Task ApplyLicenseActivationCodeAsync(string strCode, string strUserId, string strLicenseId,
            string strProduct, string strVersion, uint uProductId)
        {
            CheckArguments(strCode, strUserId, strLicenseId, strProduct, strVersion);
            return Task.FromException(new InvalidOperationException(_CONST_strServerRefusedMsg));
        }

        public static void ApplyLicenseKey(string strKey, string strUserId, string strLicenseId,
            string strProduct, string strVersion, uint uProductId)
        {
            CheckArguments(strKey, strUserId, strLicenseId, strProduct, strVersion);
            throw new InvalidOperationException(_CONST_strServerRefusedMsg);
        }

        private static void CheckArguments(params string[] ARR_strValues)
        {
            foreach (string strValue in ARR_strValues)
            {
                if (string.IsNullOrEmpty(strValue)) throw new ArgumentException("A license activation value is empty.");
            }
        }
    }
}
