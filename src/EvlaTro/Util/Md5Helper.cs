/*
 * Computes the MD5 digest of a string's UTF-8 bytes as 32 lowercase hex characters, or just the
 * middle 16 when length is 16.
 */
using System.Text;

namespace EvlaTro.Util
{
    public static class Md5Helper
    {
        /// <summary>
        /// MD5 摘要（小写十六进制）；length 为 16 时取中间 16 位
        /// </summary>
        public static string MD5(string str, int length)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                var sb = new StringBuilder();
                // A null string is hashed as the empty string.
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(str ?? ""))) sb.Append(b.ToString("x2"));
                // Any length other than 16 returns all 32 characters. A length of 16 takes
                // characters 8 through 23.
                return length == 16 ? sb.ToString(8, 16) : sb.ToString();
            }
        }
    }
}
