/*
 * Extension helpers that turn byte arrays into and out of images, hex, Base64, text, IPv4 strings
 * and numbers, and that hash, compare, search, join and check them. Number conversions go through
 * BitConverter and reverse the bytes with Flip, so ToBin and the To* readers use the same order
 * and round-trip each other. Flip works in place, so the readers copy their input with ToArray
 * first and leave the caller's array as it was. Md5 and Format build on ToHex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace FenbeLix
{
	/// <summary>
	/// 字节集帮助类
	/// </summary>
	public static class BytesHelper
    {
        /// <summary>
        /// 转换为图像
        /// </summary>
        /// <param name="bin"></param>
        /// <returns></returns>
        public static System.Drawing.Image ToImage(this byte[] bin)
		{
            // The bytes must hold an image format that GDI+ can decode, or FromStream throws.
            // GDI+ reads the stream for the image's whole lifetime, so it stays open.
            var buf = new System.IO.MemoryStream(bin);
            return System.Drawing.Image.FromStream(buf);
        }

        
        /// <summary>
        /// 拼接两个字节集
        /// </summary>
        /// <param name="bin"></param>
        /// <param name="bin2"></param>
        /// <returns></returns>
        public static byte[] add(byte[] bin,byte[] bin2)
		{
            // Copies bin and then bin2 into one new array, e.g. {1,2} and {3} give {1,2,3},
            // without changing either input.
            List<byte> data = new List<byte>();
            for (int i=0;i<bin.Length;i++)
			{
                data.Add(bin[i]);
            }
            for (int i = 0; i < bin2.Length; i++)
            {
                data.Add(bin2[i]);
            }
            return data.ToArray();
        }



        /// <summary>
        /// MD5 
        /// </summary>
        /// <returns></returns>
        public static byte[] Md5(this byte[] data)
        {
            // A call with only the array binds here rather than to the string overload, because C#
            // prefers the candidate that needs no optional argument filled in; the result is the
            // raw 16-byte digest.
            System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            return md5.ComputeHash(data);
        }


        /// <summary>
        /// MD5 
        /// </summary>
        /// <returns></returns>
        public static string Md5(this byte[] data,bool UPPER=false)
        {
            System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            // ToHex returns uppercase, so the text is lowered first and raised again only when
            // UPPER is true; either way it is 32 hex characters.
            string str = md5.ComputeHash(data).ToHex().ToLower();
            if(UPPER)
            {
                str = str.ToUpper();
            }
            return str;
        }



        /// <summary>
        /// Mask and pattern pairs: a byte is of a class when (byte &amp; mask) equals the pattern,
        /// e.g. 0xE4 &amp; 240 = 224 marks the lead of a 3-byte sequence.
        /// </summary>
        private static byte UTF8CharacterMask1Byte = 128;
        private static byte Valid1Byte = 0;  //0XXXXXXX
        private static byte UTF8CharacterMask2Byte = 224;
        private static byte Valid2Byte = 192;  //110XXXXX
        private static byte UTF8CharacterMask3Byte = 240;
        private static byte Valid3Byte = 224;  //1110XXXX
        private static byte UTF8CharacterMask4Byte = 248;
        private static byte Valid4Byte = 240;  //11110XXX
        private static byte UTF8CharacterMaskForExtraByte = 192;
        private static byte ValidExtraByte = 128;  //10XXXXXX

        /// <summary>
        /// validates byte array to UTF8
        /// </summary>
        /// <param name="bytes">bytes array to validate</param>
        /// <returns></returns>
        public static bool IsValidUTF8ByteArray(this byte[] bytes)
        {
            // Continuation bytes still owed by the last lead byte; it must be back at 0 when the
            // array ends.
            short UTFCharExtraBytes = 0;

            foreach (byte b in bytes)
            {
                if (UTFCharExtraBytes > 0)
                {
                    UTFCharExtraBytes--;
                    if ((b & UTF8CharacterMaskForExtraByte) != ValidExtraByte)
                    {
                        return false;
                    }
                    continue;
                }
                // Leads are tested from shortest to longest; a byte that matches none, such as a
                // stray 10xxxxxx or 11111xxx, makes the array invalid.
                if ((b & UTF8CharacterMask1Byte) == Valid1Byte)
                {
                    continue;
                }
                if ((b & UTF8CharacterMask2Byte) == Valid2Byte)
                {
                    UTFCharExtraBytes = 1;
                    continue;
                }
                if ((b & UTF8CharacterMask3Byte) == Valid3Byte)
                {
                    UTFCharExtraBytes = 2;
                    continue;
                }
                if ((b & UTF8CharacterMask4Byte) == Valid4Byte)
                {
                    UTFCharExtraBytes = 3;
                    continue;
                }
                return false;
            }
            // Example: E4 B8 AD sets the count to 2 and each continuation lowers it, ending at 0
            // and true; dropping the last byte leaves 1 and gives false. An empty array gives
            // true.
            return UTFCharExtraBytes == 0;
        }















        /// <summary>
        /// 相等验证
        /// </summary>
        /// <param name="bin1"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static bool Equal(this byte[] bin1, byte[] data)
		{
            // Either side null gives false, even when both are null.
            if (bin1 == null || data == null)
            {
                return false;
            }
            if (bin1.Length != data.Length)
            {
                return false;
            }
            for (int i = 0; i < bin1.Length; i++)
            {
                //取出这一位逐个比较
                if (bin1[i] != data[i])
                {//不一样返回False 结束循环
                    return false;
                }
            }
            return true;
        }



        /// <summary>
        /// 转Base64
        /// </summary>
        /// <param name="bin"></param>
        /// <returns></returns>
        public static string ToBase64(this byte[] bin)
		{
            return Convert.ToBase64String(bin);
		}

        /// <summary>
        /// Returns the index of the first match of searchBytes in data, or -1 when either is null
        /// or empty, when searchBytes is longer, or when nothing matches.
        /// </summary>
        public static int IndexOf(this byte[] data, byte[] searchBytes)
        {
       
           if(data==null)
			{
                return -1;
			}
            if (searchBytes == null)
            {
                return -1;
            }
            if (data.Length == 0)
            {
                return -1;
            }
            if (searchBytes.Length == 0)
            {
                return -1;
            }
            if (data.Length < searchBytes.Length)
            {
                return -1;
            }

            // Starts stop at data.Length - searchBytes.Length so data[a + b] stays in range; e.g.
            // {1,2,3,2,3} searched for {2,3} tries starts 0 to 3 and returns 1.
            for (int a = 0; a <= data.Length - searchBytes.Length; a++)
            {
                if (data[a] == searchBytes[0]) // found needle's start
                {
                    if (searchBytes.Length == 1)
                    {
                        return a;
                    }

                    bool found = true;

                    for (int b = 1; b < searchBytes.Length; b++)
                    {
                        if (data[a + b] != searchBytes[b])
                        {
                            found = false;
                            break;
                        }
                    }

                    if (found)
                    {
                        return a;
                    }
                }
            }

            return -1;
        }





        /// <summary>
        /// 随机字节集
        /// </summary>
        /// <param name="len"></param>
        public static byte[] Rand(int len=16)
        {
            // A len of 0 gives an empty array; a negative len throws when the array is created.
            byte[] bin = new byte[len];
            using (var rand = new System.Security.Cryptography.RNGCryptoServiceProvider())
            {
                rand.GetBytes(bin);
            }
            return bin;
		}



        /// <summary>
        /// 翻转字节集
        /// </summary>
        /// <param name="bytes"></param>
        public static byte[] Flip(this byte[] bytes)
        {
            // Returns the same array it was given, now reversed, so callers who need the original
            // must pass a copy.
            Array.Reverse(bytes);
            return bytes;
        }



        /// <summary>
        /// 转为16进制
        /// </summary>
        /// <param name="bin"></param>
        /// <returns></returns>
        public static string ToHex(this byte[] bin)
        {
            StringBuilder str = new StringBuilder(bin.Length * 2);
            try
            {
                foreach (Byte b in bin)
                {
                    // Convert.ToString(b, 16) gives lowercase digits without padding, e.g. 10
                    // becomes "a"; PadLeft makes "0a" and the final ToUpper gives "0A".
                    str.Append(Convert.ToString(b, 16).PadLeft(2, '0'));
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return str.ToString().ToUpper();
        }



        /// <summary>
        /// 打印字节集
        /// </summary>
        /// <param name="bin"></param>
        /// <returns></returns>
        public static string Format(this byte[] bin)
        {
            // Each byte becomes a pair plus a space, with a CRLF before every pair whose index is
            // a nonzero multiple of 16; 20 bytes give a line of 16 pairs and a line of 4, and an
            // empty array gives "".
            string str = bin.ToHex();
            int len = str.Length;
            string ret = "";
            for (int a = 0; a < len / 2; a++)
            {
                if (a % 16 == 0 && a != 0)
                {
                    ret += "\r\n";
                }
                ret += str.Substring(a * 2, 2) + " ";
            }
            return ret;
        }


        /// <summary>
        /// 转为二进制
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static byte[] ToBin(short s)
        {
            // BitConverter writes in the machine's byte order and Flip reverses it, so on a
            // little-endian machine ToBin(1) gives 00 00 00 01; each numeric overload below does
            // the same at its own width.
            return Flip(BitConverter.GetBytes(s));
        }
        public static byte[] ToBin(ushort s)
        {
            return Flip(BitConverter.GetBytes(s));
        }
        public static byte[] ToBin(int i)
        {
            return Flip(BitConverter.GetBytes(i));
        }
        public static byte[] ToBin(uint i)
        {
            return Flip(BitConverter.GetBytes(i));
        }
        public static byte[] ToBin(long l)
        {
            return Flip(BitConverter.GetBytes(l));
        }
        public static byte[] ToBin(ulong l)
        {
            return Flip(BitConverter.GetBytes(l));
        }
        public static byte[] ToBin(float f)
        {
            return Flip(BitConverter.GetBytes(f));
        }
        public static byte[] ToBin(double d)
        {
            return Flip(BitConverter.GetBytes(d));
        }
        public static byte[] ToBin(string str)
        {
            // Encoding.Default depends on the runtime and system settings; ToStr() decodes with
            // the same encoding, so text round-trips only under the same settings.
            return Encoding.Default.GetBytes(str);
        }

        public static short ToShort(this byte[] b)
        {
            // The reversed copy is read from its start, so an input longer than the type is read
            // from its last bytes, and one shorter than the type throws.
            return BitConverter.ToInt16(Flip(b.ToArray()), 0);
        }
        public static ushort ToUShort(this byte[] b)
        {
            return BitConverter.ToUInt16(Flip(b.ToArray()), 0);
        }
        public static int ToInt(this byte[] bin, bool IsFlip = true)
		{
            byte[] data = bin.ToArray();
            if (IsFlip)
            {
                data = data.Flip();
            }
            // A 2-byte input is read as unsigned, e.g. {0x12,0x34} flips to {0x34,0x12} and gives
            // 4660, and {0xFF,0xFF} gives 65535 rather than -1; any other length is read as a
            // 32-bit int, and fewer than four bytes throws.
            if(data.Length==2)
			{
                return BitConverter.ToUInt16(data, 0);
            }
            return BitConverter.ToInt32(data, 0);
        }
        public static uint ToUInt(this byte[] bin)
        {
            return BitConverter.ToUInt32(bin.ToArray().Flip(), 0);
        }
        public static long ToLong(this byte[] b)
        {
            return BitConverter.ToInt64(Flip(b.ToArray()), 0);
        }

        public static byte[] IP2Bin(string ipStr)
		{
            if (ipStr == null)
            {
                return new byte[4] { 0, 0, 0, 0 };
            }
            string[] ips = ipStr.Split(new char[] { '.' });
            // The fourth part is parsed first, so text with fewer than four parts throws before
            // any byte is set; parts after the fourth are ignored.
            byte[] bin = new byte[4] { 0, 0, 0, (byte)uint.Parse(ips[3]) };
            bin[2] = (byte)uint.Parse(ips[2]);
            bin[1] = (byte)uint.Parse(ips[1]);
            bin[0] = (byte)uint.Parse(ips[0]);
            return bin;
        }


        public static string ToIP(this byte[] bin)
		{
            // Any length other than four gives an empty string instead of throwing.
            if (bin.Length!= 4)
            {
                return "";
            }
            return bin[0] + "." + bin[1] + "." + bin[2] + "." + bin[3];
        }


        public static ulong ToULong(this byte[] b)
        {
            return BitConverter.ToUInt64(Flip(b.ToArray()), 0);
        }
        public static float ToFloat(this byte[] b)
        {
            return BitConverter.ToSingle(Flip(b.ToArray()), 0);
        }
        public static double ToDouble(this byte[] b)
        {
            return BitConverter.ToDouble(Flip(b.ToArray()), 0);
        }
        public static string ToStr(this byte[] b, Encoding encoding)
        {
            return encoding.GetString(b);
        }


        /// <summary>
        /// 转为文本
        /// </summary>
        /// <param name="bin"></param>
        /// <returns></returns>
        public static string ToStr(this byte[] bin)
        {
            return Encoding.Default.GetString(bin);
        }

    }
}
