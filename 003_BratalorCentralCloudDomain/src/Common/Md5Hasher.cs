/*
 * Returns the MD5 digest of the input's UTF-8 bytes as a 32-character lowercase hex string. A null
 * input throws when the bytes are taken.
 */
using System.Security.Cryptography;
using System.Text;

namespace Bratalor.Central.Cloud.Domain.Common
{
    public static class Md5Hasher
    {
        public static string GetHash(string input)
        {
            using (var md5 = MD5.Create())
            {
                var bytes = md5.ComputeHash(Encoding.UTF8.GetBytes(input));
                var builder = new StringBuilder();
                for (int i = 0; i < bytes.Length; i++)
                {
                    // "x2" keeps leading zeros, so every byte becomes exactly two characters.
                    builder.Append(bytes[i].ToString("x2"));
                }
                return builder.ToString();
            }
        }
    }
}
