/*
 * Checks the BytesHelper conversions through round trips and fixed expected bytes: numbers to and
 * from big-endian bytes, byte arrays as hex, a spaced dump, Base64 and text, searching and
 * comparison, MD5, random bytes, UTF-8 validation, IPv4 text and PNG images.
 */
using System.Drawing;
using System.Text;
using FenbeLix;
using Xunit;

namespace FenbeLix.Tests
{
    public class BytesHelperTests
    {
        [Fact]
        public void NumbersRoundTripAsBigEndian()
        {
            // The order is big-endian: 1 as a short is {0,1}, and 258 as an int is {0,0,1,2}, that
            // is 1*256+2.
            Assert.Equal(new byte[] { 0, 1 }, BytesHelper.ToBin((short)1));
            Assert.Equal(new byte[] { 0, 0, 1, 2 }, BytesHelper.ToBin(258));
            Assert.Equal((short)-2, BytesHelper.ToBin((short)-2).ToShort());
            Assert.Equal((ushort)65000, BytesHelper.ToBin((ushort)65000).ToUShort());
            Assert.Equal(-70000, BytesHelper.ToBin(-70000).ToInt());
            Assert.Equal(4000000000u, BytesHelper.ToBin(4000000000u).ToUInt());
            Assert.Equal(-5000000000L, BytesHelper.ToBin(-5000000000L).ToLong());
            Assert.Equal(18000000000000000000UL, BytesHelper.ToBin(18000000000000000000UL).ToULong());
            Assert.Equal(1.5f, BytesHelper.ToBin(1.5f).ToFloat());
            Assert.Equal(-2.25, BytesHelper.ToBin(-2.25).ToDouble());
        }

        [Fact]
        public void ToIntReadsTwoBytesUnsignedAndKeepsCallerArrayWhileFlipReversesInPlace()
        {
            // Two bytes read as an int are unsigned, so {FF,FF} gives 65535 rather than -1.
            Assert.Equal(65535, new byte[] { 0xFF, 0xFF }.ToInt());
            byte[] bin = { 0, 0, 1, 0 };
            Assert.Equal(256, bin.ToInt());
            // The false argument reads the same four bytes in the other order, so {0,0,1,0}
            // becomes 0x00010000 = 65536.
            Assert.Equal(65536, bin.ToInt(false));
            Assert.Equal((short)256, bin.ToShort());
            // None of the conversions above may reverse the caller's array. Only Flip does, in
            // place, and it returns the same instance.
            Assert.Equal(new byte[] { 0, 0, 1, 0 }, bin);
            Assert.Same(bin, bin.Flip());
            Assert.Equal(new byte[] { 0, 1, 0, 0 }, bin);
        }

        [Fact]
        public void BytesAsText()
        {
            byte[] bin = { 0x0F, 0xAB };
            Assert.Equal("0FAB", bin.ToHex());
            // Format writes each byte as two hex digits followed by a space, so two bytes give six
            // characters.
            Assert.Equal("0F AB ", bin.Format());
            Assert.Equal("D6Q=", new byte[] { 0x0F, 0xA4 }.ToBase64());
            Assert.Equal("中文", BytesHelper.ToBin("中文").ToStr());
            Assert.Equal("中文", Encoding.UTF8.GetBytes("中文").ToStr(Encoding.UTF8));
        }

        [Fact]
        public void FormatStartsANewLineAfterEvery16Bytes()
        {
            // Twenty bytes give one full line of 16 * 3 = 48 characters, a CR LF, and then the
            // last four bytes, with no line break at the end.
            string text = new byte[20].Format();
            string[] lines = text.Split(new[] { "\r\n" }, System.StringSplitOptions.None);
            Assert.Equal(2, lines.Length);
            Assert.Equal(16 * 3, lines[0].Length);
            Assert.Equal("00 00 00 00 ", lines[1]);
        }

        [Fact]
        public void SearchCompareAndJoin()
        {
            byte[] joined = BytesHelper.add(new byte[] { 1, 2, 3 }, new byte[] { 4, 5 });
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, joined);
            Assert.Equal(3, joined.IndexOf(new byte[] { 4, 5 }));
            Assert.Equal(-1, joined.IndexOf(new byte[] { 2, 4 }));
            Assert.True(joined.Equal(new byte[] { 1, 2, 3, 4, 5 }));
            Assert.False(joined.Equal(new byte[] { 1, 2, 3, 4, 6 }));
        }

        [Fact]
        public void IndexOfAndEqualEdgeCases()
        {
            byte[] data = { 1, 2 };
            // An empty pattern and a pattern longer than the data both report -1 rather than a
            // match.
            Assert.Equal(-1, data.IndexOf(new byte[0]));
            Assert.Equal(-1, data.IndexOf(new byte[] { 1, 2, 3 }));
            Assert.False(data.Equal(null));
            // Equal is called here on a null array, so a null receiver returns false even against
            // null, while two empty arrays are equal.
            Assert.False(((byte[])null).Equal(null));
            Assert.True(new byte[0].Equal(new byte[0]));
        }

        [Fact]
        public void Md5OfBytes()
        {
            byte[] abc = Encoding.ASCII.GetBytes("abc");
            // Md5(true) returns the hash as uppercase hex text, matching Md5() followed by
            // ToHex().
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", abc.Md5(true));
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", abc.Md5().ToHex());
        }

        [Fact]
        public void RandGivesNewBytesOfTheLength()
        {
            Assert.Equal(16, BytesHelper.Rand().Length);
            // Only the default length of 16 and the fact that two draws differ are checked, not
            // the byte values.
            Assert.False(BytesHelper.Rand(32).Equal(BytesHelper.Rand(32)));
        }

        [Fact]
        public void Utf8Check()
        {
            byte[] chinese = Encoding.UTF8.GetBytes("中文");
            Assert.True(chinese.IsValidUTF8ByteArray());
            // The first two bytes of a three-byte UTF-8 character form an incomplete sequence and
            // must fail the check.
            Assert.False(new byte[] { chinese[0], chinese[1] }.IsValidUTF8ByteArray());
            Assert.True(Encoding.UTF8.GetBytes("中\r\n文").IsValidUTF8ByteArray());
        }

        [Fact]
        public void IpTextToAndFromBytes()
        {
            Assert.Equal(new byte[] { 192, 168, 1, 20 }, BytesHelper.IP2Bin("192.168.1.20"));
            Assert.Equal("10.0.0.255", new byte[] { 10, 0, 0, 255 }.ToIP());
            // Anything other than four bytes gives empty text instead of an exception.
            Assert.Equal("", new byte[] { 1, 2, 3 }.ToIP());
        }

        [Fact]
        public void ImageToPngBytesAndBack()
        {
            using (Bitmap bitmap = new Bitmap(3, 2))
            {
                byte[] png = bitmap.ToBytes();
                // ToBytes is expected to write PNG, which is checked through the file signature in
                // the first four bytes.
                Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, new[] { png[0], png[1], png[2], png[3] });
                Image image = png.ToImage();
                Assert.Equal(new Size(3, 2), image.Size);
            }
        }
    }
}
