/*
 * Encrypts text with DES and returns it as uppercase hex, using DefaultKey unless a key is given.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace EvlaTro.Util
{
    /// <summary>
    /// DES 加密（密钥与向量取自密钥文本的 MD5 前 8 位），输出大写十六进制
    /// </summary>
    public static class DESEncrypt
    {
        public const string DefaultKey = "EvlaTro";

        public static string Encrypt(string text) => Encrypt(text, DefaultKey);

        public static string Encrypt(string text, string key)
        {
            using (var des = new DESCryptoServiceProvider())
            using (var ms = new MemoryStream())
            {
                // Key and IV are the same eight ASCII characters, the start of Md5Helper.MD5(key,
                // 32). Because of this, the same text and key always give the same output.
                des.Key = des.IV = Encoding.ASCII.GetBytes(Md5Helper.MD5(key, 32).Substring(0, 8));
                using (var cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(text);
                    cs.Write(bytes, 0, bytes.Length);
                }
                // Reading here, after the CryptoStream's using block, matters: disposing the
                // stream writes the final padded block.
                var sb = new StringBuilder();
                // Each byte becomes two hex digits. With 8-byte DES blocks, 5 bytes of UTF-8 text
                // pad to 8 cipher bytes, which give 16 characters.
                foreach (byte b in ms.ToArray()) sb.Append(b.ToString("X2"));
                return sb.ToString();
            }
        }
    }
}
