/*
 * Makes the password digest stored and compared for operator accounts.
 */
using System.Text;

namespace Common.Services
{
    /// <summary>
    /// 密码摘要：登录、修改密码和创建用户都用它，库中只存摘要
    /// </summary>
    public static class MD5
    {
        /// <summary>
        /// 文本（UTF-8）的 MD5，32 位小写十六进制
        /// </summary>
        public static string Encrypt(string text)
        {
            // A null text is hashed as an empty string, so this method never throws on null.
            byte[] hash = System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(text ?? ""));
            StringBuilder sb = new StringBuilder();
            foreach (byte b in hash)
            {
                // Each byte becomes two lowercase hex digits, so byte 10 gives "0a" and the 16
                // hash bytes give 32 characters.
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
