using System;
using System.Runtime.InteropServices;

namespace FenbeLix
{
    /// <summary>
    /// Windows API 声明（kernel32）
    /// </summary>
    public static class Api
    {
        /// <summary>
        /// 内存清零
        /// </summary>
        [DllImport("kernel32")]
        public static extern void RtlZeroMemory(IntPtr address, int length);

        /// <summary>
        /// 内存填充
        /// </summary>
        [DllImport("kernel32")]
        public static extern void RtlFillMemory(IntPtr address, int length, byte fill);

        /// <summary>
        /// 取内存块大小
        /// </summary>
        [DllImport("kernel32")]
        public static extern int LocalSize(IntPtr address);
    }
}
