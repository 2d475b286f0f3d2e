using System;

namespace FenbeLix
{
    /// <summary>
    /// 文本帮助类
    /// </summary>
    public static class StringHelper
    {
        /// <summary>
        /// 转为字节集（默认编码）
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static byte[] GetBytes(string str)
        {
            return BytesHelper.ToBin(str);
        }

        /// <summary>
        /// 分割文本
        /// </summary>
        /// <param name="text"></param>
        /// <param name="separator"></param>
        /// <returns></returns>
        public static string[] Split(string text, string separator)
        {
            return text.Split(new string[] { separator }, StringSplitOptions.None);
        }

        /// <summary>
        /// 取分隔符左边的文本，找不到返回空文本
        /// </summary>
        /// <param name="text"></param>
        /// <param name="separator"></param>
        /// <returns></returns>
        public static string Left(string text, string separator)
        {
            int index = text.IndexOf(separator, StringComparison.Ordinal);
            if (index < 0)
            {
                return "";
            }
            return text.Substring(0, index);
        }

        /// <summary>
        /// 取右边指定长度的文本
        /// </summary>
        /// <param name="text"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static string Right(string text, int length)
        {
            return text.Substring(text.Length - length);
        }

        /// <summary>
        /// 取两段文本之间的文本，找不到返回空文本
        /// </summary>
        /// <param name="text"></param>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        public static string Between(this string text, string left, string right)
        {
            int start = text.IndexOf(left, StringComparison.Ordinal);
            if (start < 0)
            {
                return "";
            }
            start += left.Length;
            int end = text.IndexOf(right, start, StringComparison.Ordinal);
            if (end < 0)
            {
                return "";
            }
            return text.Substring(start, end - start);
        }

        /// <summary>
        /// 转为整数
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static int ToInt(this string text)
        {
            return int.Parse(text);
        }
    }
}
