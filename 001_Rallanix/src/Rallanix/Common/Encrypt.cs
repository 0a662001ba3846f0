/*
 * Computes the MD5 digest of a string's UTF-8 bytes and returns it as hex text.
 */
using System.Security.Cryptography;
using System.Text;

namespace Rallanix.Common
{
    public static class Encrypt
    {
        /// <summary>
        /// The MD5 hash of the text as lower-case hex.
        /// </summary>
        public static string CreateMD5(string input)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(input));
                StringBuilder builder = new StringBuilder();
                // "x2" writes each byte as two digits, so the 16-byte digest gives 32 characters.
                foreach (byte b in hash)
                    builder.Append(b.ToString("x2"));
                return builder.ToString();
            }
        }
    }
}
