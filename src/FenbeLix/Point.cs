/*
 * Helpers over unmanaged memory: Alloc and Free wrap AllocHGlobal and FreeHGlobal, Zero and Fill
 * clear or set bytes, and Read and Write move strings, byte arrays and marshaled structures in and
 * out. When len is 0, Zero, Fill and the byte reads take the block's size from Size, so the
 * address must be one Size can measure, such as a block from Alloc. Read and Write choose a path
 * by comparing T to string and byte[]; any other T is marshaled as a structure.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace FenbeLix
{
    public static class Point
    {

        /// <summary>
        /// 申请内存
        /// </summary>
        /// <param name="len"></param>
        /// <returns></returns>
        public static IntPtr Alloc(int len, bool IsZero = true)
		{
            // Marshal throws OutOfMemoryException if the block cannot be had; the default IsZero
            // clears the whole block as measured by Size.
            IntPtr address = Marshal.AllocHGlobal(len);
            if(IsZero)
			{
                Zero(address);
            }
            return address;
		}

        /// <summary>
        /// 释放内存
        /// </summary>
        /// <param name="address"></param>
        public static void Free(IntPtr address)
        {
            // Only for blocks from Alloc; the address must not be used afterwards.
            Marshal.FreeHGlobal(address);
        }

        /// <summary>
        /// 清空内存
        /// </summary>
        /// <param name="address"></param>
        /// <param name="len"></param>
        public static void Zero(IntPtr address,int len=0)
        {
            if(len==0)
			{
                len = Size(address);
            }
            Api.RtlZeroMemory(address, len);
        }

        /// <summary>
        /// 填充内存
        /// </summary>
        /// <param name="address"></param>
        /// <param name="data"></param>
        /// <param name="len"></param>
        public static void Fill(IntPtr address, byte data, int len = 0)
        {
            if (len == 0)
            {
                len = Size(address);
            }
            Api.RtlFillMemory(address, len, data);
        }


        /// <summary>
        /// 返回空间大小
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public static int Size(IntPtr address)
		{
            return Api.LocalSize(address);
        }


        /// <summary>
        /// 返回目标结构大小
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static int SizeOf<T>()
		{
            // This is the marshaled size, which can differ from T's managed size.
            return Marshal.SizeOf(typeof(T));
        }



        /// <summary>
        /// 写出数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="address"></param>
        /// <param name="value"></param>
        public static void Write<T>(IntPtr address, object value)
        {
            // T only picks the path; value is cast with as, so a value of another type arrives as
            // null.
            if (typeof(T) == typeof(String))
            {
                WriteString(address, value as String);
                return;
            }
            if (typeof(T) == typeof(byte[]))
            {
                WriteBytes(address, value as byte[]);
                return;
            }
            // Passing true makes the marshaler free what the structure already at address refers
            // to before writing over it.
            Marshal.StructureToPtr(value, address, true);
        }

        private static void WriteBytes(IntPtr address, byte[] bin)
        {
            Marshal.Copy(bin, 0, address, bin.Length);
        }

        private static void WriteString(IntPtr address, String value)
        {
            byte[] str_data = StringHelper.GetBytes(value);
            WriteBytes(address, str_data);
        }

        /// <summary>
        /// 读取数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="address"></param>
        /// <returns></returns>
        public static T Read<T>(IntPtr address,int len=0)
        {
            Object obj = null;
            if (typeof(T) == typeof(String))
            {
                // Strings are read as ANSI up to the first zero byte and len is ignored; byte[]
                // reads len bytes, or the whole block when len is 0.
                obj = Marshal.PtrToStringAnsi(address);
            }
            else if (typeof(T) == typeof(byte[]))
            {
                obj = ReadBytes(address, len);
            }
            else {
                obj=Marshal.PtrToStructure(address, typeof(T));
            }
            return (T)obj;
        }


        /// <summary>
        /// 读取函数指针数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="address"></param>
        /// <returns></returns>
        public static T ReadFunction<T>(IntPtr address)
        {
            // T must be a delegate type for the cast to work; the delegate calls the native
            // function at address.
            return (T)(Object)Marshal.GetDelegateForFunctionPointer(address, typeof(T));
        }



        private static byte[] ReadBytes(IntPtr address,int len=0)
        {
            if (len == 0)
            {//若未指定长度，默认按全部内存大小读取
                len = Size(address);
            }
            byte[] bin = new byte[len];
            Marshal.Copy(address, bin, 0, len);
            return bin;
        }

        private static String ReadString(IntPtr address, int len = 0)
        {
            // Unlike Read<string>, this decodes the full given length with Encoding.Default
            // through ToStr, so bytes after a zero byte are kept.
            return ReadBytes(address,len).ToStr();
        }


    }
}
