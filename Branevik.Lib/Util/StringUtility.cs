/*
 * Provides small string helpers. One maps null to the empty string. SHA1HashString writes each of
 * SHA-1's 20 bytes as "x2", two lowercase hex digits with any leading zero, so the result is
 * always 40 characters. A null text makes GetBytes throw.
 */
using System.Security.Cryptography;
using System.Text;

namespace Branevik.Lib.Util
{
    public static class StringUtility
    {
        public static string ConvertNullToEmptyString(string value)
        {
            return value ?? string.Empty;
        }

        /// <summary>The SHA-1 hash of the text's UTF-8 bytes as 40 lowercase hex digits.</summary>
        public static string SHA1HashString(string text)
        {
            using (SHA1 sha = SHA1.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(text));
                StringBuilder b = new StringBuilder(hash.Length * 2);
                foreach (byte x in hash)
                {
                    b.Append(x.ToString("x2"));
                }
                return b.ToString();
            }
        }
    }
}
