using Microsoft.Win32;

namespace DicCommon
{
    /// <summary>
    /// 注册表读写：程序的设置与账户信息，都是 HKEY_CURRENT_USER\Software\QuanoTix 下的字符串值
    /// </summary>
    public static class RegisterTools
    {
        private const string KeyPath = @"Software\QuanoTix";

        /// <summary>
        /// 读取，没有该值时返回 ""
        /// </summary>
        public static string Read(string key)
        {
            using RegistryKey? regKey = Registry.CurrentUser.OpenSubKey(KeyPath);
            // OpenSubKey gives null while the key doesn't exist yet, and GetValue gives null for a
            // missing name. Both end as "".
            return regKey?.GetValue(key)?.ToString() ?? "";
        }

        /// <summary>
        /// 写入
        /// </summary>
        public static void Write(string key, string value)
        {
            using RegistryKey regKey = Registry.CurrentUser.CreateSubKey(KeyPath);
            // CreateSubKey creates the key if needed. null is stored as "", so a value once
            // written always reads back as a string.
            regKey.SetValue(key, value ?? "");
        }
    }
}
