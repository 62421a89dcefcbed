/*
 * Static helpers that hash or Base64-encode text as UTF-8 bytes, treating a null input as an empty
 * string.
 */
using System;
using System.Text;

namespace Just.Security
{
    /// <summary>
    /// 字符串的MD5与Base64编码
    /// </summary>
    public static class JcStringEncode
    {
        /// <summary>
        /// 32位大写的MD5值
        /// </summary>
        public static string MD5(string sValue)
        {
            using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(sValue ?? ""));
                // BitConverter writes uppercase hex pairs joined by dashes, so removing the dashes
                // leaves 32 characters for the 16-byte hash.
                return BitConverter.ToString(hash).Replace("-", "");
            }
        }

        /// <summary>
        /// Base64编码(UTF-8)
        /// </summary>
        public static string EncodeBase64(string sValue)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(sValue ?? ""));
        }

        /// <summary>
        /// Base64解码(UTF-8)
        /// </summary>
        public static string DecodeBase64(string sValue)
        {
            // Unlike the encoder, this does not map null to empty: null throws, as does text that
            // is not valid Base64.
            return Encoding.UTF8.GetString(Convert.FromBase64String(sValue));
        }
    }
}
