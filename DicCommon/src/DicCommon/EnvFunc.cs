using System;
using System.Runtime.InteropServices;
using System.Text;

namespace DicCommon
{
    /// <summary>
    /// 运行环境与编码
    /// </summary>
    public static class EnvFunc
    {
        /// <summary>
        /// 本机保存的值，默认为登录令牌
        /// </summary>
        public static string GetMachine(string key = "Token")
        {
            // A missing value gives "" (see RegisterTools.Read).
            return RegisterTools.Read(key);
        }

        /// <summary>
        /// 以零结尾的 UTF-8 字节，供原生库当作 C 字符串读取
        /// </summary>
        public static byte[] StringEncoding(string s)
        {
            // The trailing zero byte ends the C string, e.g. "ab" gives three bytes with the last
            // one 0. null gives just the zero byte.
            return Encoding.UTF8.GetBytes((s ?? "") + "\0");
        }

        public static string Base64Encode(string s)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(s ?? ""));
        }

        public static string IntPtrToStringAnsi(IntPtr p)
        {
            // Reads up to the first zero byte using the system ANSI code page. IntPtr.Zero gives
            // null.
            return Marshal.PtrToStringAnsi(p);
        }

        /// <summary>
        /// 程序版本（所有部分同一版本号）
        /// </summary>
        public static Version GetVersionNumber()
        {
            // This is the DicCommon assembly version.
            return typeof(EnvFunc).Assembly.GetName().Version;
        }
    }
}
