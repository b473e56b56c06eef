// Stands in for Windows.Security.Cryptography and .Core (WinRT), handing on to System.Security.Cryptography.
using System;
using System.Security.Cryptography;
using System.Text;
using Windows.Storage.Streams;

namespace Windows.Security.Cryptography
{
    public enum BinaryStringEncoding { Utf8 }

    public static class CryptographicBuffer
    {
        public static IBuffer ConvertStringToBinary(string value, BinaryStringEncoding encoding) =>
            new Windows.Storage.Streams.Buffer(Encoding.UTF8.GetBytes(value));

        public static string EncodeToHexString(IBuffer buffer) => Convert.ToHexStringLower(((Windows.Storage.Streams.Buffer)buffer).Data);
    }
}

namespace Windows.Security.Cryptography.Core
{
    public sealed class HashAlgorithmProvider
    {
        private readonly string _name;
        private HashAlgorithmProvider(string name) { _name = name; }

        public static HashAlgorithmProvider OpenAlgorithm(string algorithm) => new HashAlgorithmProvider(algorithm);

        public IBuffer HashData(IBuffer data)
        {
            // Unknown names fail here, not in OpenAlgorithm as in WinRT; data must be this stub's
            // Buffer, not any IBuffer.
            using (var algorithm = (HashAlgorithm)CryptoConfig.CreateFromName(_name))
            {
                return new Windows.Storage.Streams.Buffer(algorithm.ComputeHash(((Windows.Storage.Streams.Buffer)data).Data));
            }
        }
    }
}
