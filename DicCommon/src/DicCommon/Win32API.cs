using System;
using System.Runtime.InteropServices;

namespace DicCommon
{
    public static class Win32API
    {
        /// <summary>
        /// Both functions return IntPtr.Zero on failure. Strings are marshalled as ANSI, which is
        /// what GetProcAddress expects for procName.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern IntPtr LoadLibrary(string name);

        [DllImport("kernel32.dll")]
        public static extern IntPtr GetProcAddress(IntPtr hModule, string procName);
    }
}
