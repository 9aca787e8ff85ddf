/*
 * Computes MD5 digests as lowercase hex; the string overload UTF-8 encodes its input and passes
 * the bytes to the byte overload.
 */
using System.Security.Cryptography;
using System.Text;

namespace ElviDex.Public.Misc
{
    public class HashingUtilitiesSingleton : IHashingUtilities
    {
        private MD5 MD5CryptoServiceProvider = MD5.Create();
        public string CalculateMD5Hash(string input)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(input);
            return CalculateMD5Hash(bytes);
        }
        public string CalculateMD5Hash(byte[] inputBytes)
        {
            byte[] bytes = MD5CryptoServiceProvider.ComputeHash(inputBytes);
            StringBuilder hashedString = new StringBuilder();
            for (int i = 0; i < bytes.Length; i++)
            {
                // Each byte becomes two lowercase hex digits (for example, 10 gives "0a"), so the
                // 16-byte digest yields 32 characters.
                hashedString.Append(bytes[i].ToString("x2"));
            }
            return hashedString.ToString();
        }
    }
}
