/*
 * Registers global hotkeys for a window through user32 and dispatches them to callbacks. Each
 * successful Regist stores its callback under a new id in keymap; the window's message handler
 * must pass its messages to ProcessHotKey, which finds the callback by that id. UnRegist finds a
 * hotkey through its callback in the same map. Failures are reported in Error, not as exceptions.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace FenbeLix
{
	public class HotKeyRegister
	{
		public enum HotkeyModifiers
		{
			Alt = 1,
			Control = 2,
			Shift = 4,
			Win = 8
		}

		public delegate void HotKeyCallBackHanlder();

		private int keyid = 10;

		private Dictionary<int, HotKeyCallBackHanlder> keymap = new Dictionary<int, HotKeyCallBackHanlder>();

		public string Error = "";

		[DllImport("user32.dll", SetLastError = true)]
		private static extern bool RegisterHotKey(IntPtr hWnd, int id, int modifiers, Keys vk);

		[DllImport("user32.dll")]
		private static extern bool UnregisterHotKey(IntPtr hWnd, int id);

		/// <summary>
		/// 注册快捷键
		/// </summary>
		/// <param name="hWnd"></param>
		/// <param name="modifiers"></param>
		/// <param name="vk"></param>
		/// <param name="callBack"></param>
		/// <returns></returns>
		public bool Regist(IntPtr hWnd, int modifiers, Keys vk, HotKeyCallBackHanlder callBack)
		{
			// The id is taken before the call, so a failed registration still uses up a number;
			// ids start at 10.
			int id = keyid++;
			if (!RegisterHotKey(hWnd, id, modifiers, vk))
			{
				int err = Marshal.GetLastWin32Error();
				// This code gets the "hotkey taken" message; any other code is added to a generic
				// message.
				if (err == 1409)
				{
					Error = "热键被占用 ！";
					return false;
				}
				Error = "注册热键失败！错误代码：" + err;
				return false;
			}
			keymap[id] = callBack;
			return true;
		}

		/// <summary>
		/// 注册快捷键
		/// </summary>
		/// <param name="handle"></param>
		/// <param name="str"></param>
		/// <param name="callback"></param>
		public void Regist(IntPtr handle, string str, HotKeyCallBackHanlder callback)
		{
			if (str == "")
			{
				return;
			}
			int modifiers = 0;
			Keys vk = Keys.None;
			// Example: "Ctrl+Alt+5" gives modifiers 3 and Keys.D5, since a lone digit needs the D
			// prefix to name a Keys member; other tokens such as F1 go to Enum.Parse as they are,
			// which throws on an unknown name, and the last key token wins.
			foreach (string key in str.Split('+'))
			{
				if (key.Trim() == "Ctrl")
				{
					modifiers += (int)HotkeyModifiers.Control;
				}
				else if (key.Trim() == "Alt")
				{
					modifiers += (int)HotkeyModifiers.Alt;
				}
				else if (key.Trim() == "Shift")
				{
					modifiers += (int)HotkeyModifiers.Shift;
				}
				else if (System.Text.RegularExpressions.Regex.IsMatch(key.Trim(), "^[0-9]$"))
				{
					vk = (Keys)Enum.Parse(typeof(Keys), "D" + key.Trim());
				}
				else
				{
					vk = (Keys)Enum.Parse(typeof(Keys), key.Trim());
				}
			}
			// The result is dropped, so a failure shows only in Error.
			Regist(handle, modifiers, vk, callback);
		}

		/// <summary>
		/// 解除快捷键
		/// </summary>
		/// <param name="hWnd"></param>
		/// <param name="callBack"></param>
		public void UnRegist(IntPtr hWnd, HotKeyCallBackHanlder callBack)
		{
			// Only the first id bound to callBack is unregistered, and dropped from the map.
			foreach (KeyValuePair<int, HotKeyCallBackHanlder> it in keymap)
			{
				if (it.Value == callBack)
				{
					UnregisterHotKey(hWnd, it.Key);
					keymap.Remove(it.Key);
					// Leaving the loop right after Remove stops the enumerator from moving on over
					// a changed dictionary, which would throw.
					break;
				}
			}
		}

		/// <summary>
		/// 处理消息
		/// </summary>
		/// <param name="m"></param>
		public void ProcessHotKey(Message m)
		{
			if (m.Msg == 786)
			{
				// WParam carries the id given to RegisterHotKey; ids not in keymap are ignored.
				int id = m.WParam.ToInt32();
				if (keymap.TryGetValue(id, out var callBack))
				{
					callBack();
				}
			}
		}
	}
}
