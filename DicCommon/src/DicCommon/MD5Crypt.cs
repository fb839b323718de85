using System.Security.Cryptography;
using System.Text;

namespace DicCommon
{
    public static class MD5Crypt
    {
        /// <summary>
        /// UTF-8 字节的 MD5，十六进制小写（用作文件名）
        /// </summary>
        public static string MD5Encrypt64(string s)
        {
            using MD5 md5 = MD5.Create();
            StringBuilder sb = new StringBuilder();
            foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(s ?? "")))
            {
                // x2 writes two lowercase hex digits per byte, so the result is always 32
                // characters.
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
