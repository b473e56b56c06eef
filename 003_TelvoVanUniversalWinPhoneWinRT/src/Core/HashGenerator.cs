/*
 * Turns a string into the hex SHA-1 digest of its UTF-8 bytes, using the WinRT cryptography APIs.
 */
using Windows.Security.Cryptography;
using Windows.Security.Cryptography.Core;

namespace TelvoVan.Universal.WinPhone.WinRT.Core
{
    internal static class HashGenerator
    {
        #region Methods

        public static string Generate(string value)
        {
            var bin = CryptographicBuffer.ConvertStringToBinary(value,
               BinaryStringEncoding.Utf8);

            var sha1 = HashAlgorithmProvider.OpenAlgorithm("SHA1");
            // A SHA-1 digest is 20 bytes, so the returned string is always 40 hex characters for
            // any input.
            var hashedValue =
                CryptographicBuffer.EncodeToHexString(sha1.HashData(bin));

            return hashedValue;
        }

        #endregion Methods
    }
}
