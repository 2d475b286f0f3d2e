/*
 * Exercises Point's raw memory helpers (allocate, size, fill, zero, typed read and write, function
 * pointers) and HotKeyRegister's registration, message dispatch and conflict reporting.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using FenbeLix;
using Xunit;

namespace FenbeLix.Tests
{
    /// <summary>
    /// 非 Windows 下经 stubs/ 中的 kernel32、user32 替身运行
    /// </summary>
    public class PointHotKeyTests
    {
        private delegate int Twice(int value);

        [Fact]
        public void MemoryAllocZeroFillWriteReadAndFree()
        {
            IntPtr p = Point.Alloc(10);
            try
            {
                // The block may be larger than requested, so only a lower bound is checked.
                Assert.True(Point.Size(p) >= 10);
                Assert.Equal(new byte[10], Point.Read<byte[]>(p, 10));
                Point.Fill(p, 7, 3);
                // Three bytes of 7 are written, and the fourth stays zero from allocation.
                Assert.Equal(new byte[] { 7, 7, 7, 0 }, Point.Read<byte[]>(p, 4));
                Point.Zero(p);
                // Without a length, Read takes the whole block, as its size is reported by Size.
                Assert.Equal(new byte[Point.Size(p)], Point.Read<byte[]>(p));

                Point.Write<byte[]>(p, new byte[] { 1, 2, 3 });
                Assert.Equal(new byte[] { 1, 2, 3 }, Point.Read<byte[]>(p, 3));
                // The block is cleared before the text is written so that none of the earlier
                // bytes follow it.
                Point.Zero(p);
                Point.Write<string>(p, "中文");
                Assert.Equal("中文", Point.Read<string>(p));
            }
            finally
            {
                Point.Free(p);
            }

            IntPtr rect = Point.Alloc(Point.SizeOf<RECT>());
            Point.Write<RECT>(rect, new RECT { left = 1, top = 2, right = 3, bottom = 4 });
            Assert.Equal(3, Point.Read<RECT>(rect).right);
            Point.Free(rect);

            Twice twice = value => value * 2;
            IntPtr function = Marshal.GetFunctionPointerForDelegate(twice);
            // The delegate is turned into a native pointer and back again, and KeepAlive keeps it
            // from being collected before the call.
            Assert.Equal(42, Point.ReadFunction<Twice>(function)(21));
            GC.KeepAlive(twice);
        }

        [Fact]
        public void HotKeysRegisterCallBackAndUnregister()
        {
            HotKeyRegister hotKeys = new HotKeyRegister();
            int calls = 0;
            HotKeyRegister.HotKeyCallBackHanlder callBack = () => calls++;
            hotKeys.Regist(IntPtr.Zero, "Ctrl+Alt+A", callBack);
            Assert.Equal("", hotKeys.Error);

            // Message 786 carrying 10 runs the callback, while a different message number or a
            // different value leaves the count at 1.
            hotKeys.ProcessHotKey(Message.Create(IntPtr.Zero, 786, (IntPtr)10, IntPtr.Zero));
            Assert.Equal(1, calls);
            hotKeys.ProcessHotKey(Message.Create(IntPtr.Zero, 787, (IntPtr)10, IntPtr.Zero));
            hotKeys.ProcessHotKey(Message.Create(IntPtr.Zero, 786, (IntPtr)11, IntPtr.Zero));
            Assert.Equal(1, calls);

            hotKeys.UnRegist(IntPtr.Zero, callBack);
            // After UnRegist the same combination can be registered again, either by text or by
            // modifier flags and a key.
            hotKeys.Regist(IntPtr.Zero, "Ctrl+Alt+A", callBack);
            hotKeys.UnRegist(IntPtr.Zero, callBack);
            Assert.True(hotKeys.Regist(IntPtr.Zero, (int)(HotKeyRegister.HotkeyModifiers.Control | HotKeyRegister.HotkeyModifiers.Alt), Keys.A, () => { }));
        }

        [Fact]
        public void HotKeyTakenOrWithDigitKeys()
        {
            HotKeyRegister hotKeys = new HotKeyRegister();
            Assert.True(hotKeys.Regist(IntPtr.Zero, (int)HotKeyRegister.HotkeyModifiers.Shift, Keys.B, () => { }));
            // A second registration of the same combination fails and leaves this message in
            // Error.
            Assert.False(hotKeys.Regist(IntPtr.Zero, (int)HotKeyRegister.HotkeyModifiers.Shift, Keys.B, () => { }));
            Assert.Equal("热键被占用 ！", hotKeys.Error);

            hotKeys.Error = "";
            hotKeys.Regist(IntPtr.Zero, "Ctrl+F5", () => { });
            // Spaces around '+' and a digit key are accepted in the text form.
            hotKeys.Regist(IntPtr.Zero, "Ctrl + 5", () => { });
            Assert.Equal("", hotKeys.Error);
            // Modifier 2 with D5 or F5 is expected to fail once the two text registrations hold
            // those keys.
            Assert.False(hotKeys.Regist(IntPtr.Zero, 2, Keys.D5, () => { }));
            Assert.False(hotKeys.Regist(IntPtr.Zero, 2, Keys.F5, () => { }));
        }
    }
}
