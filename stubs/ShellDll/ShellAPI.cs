// Stand-in for ShellDll.ShellAPI, a wrapper library of Win32 calls that exists only on Windows.
// It works over this process's own windows: hooks see this process's keyboard and mouse
// messages through a Windows Forms message filter, and a window is found by the Name of a form
// or control, which stands for its window class.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace ShellDll
{
    public static class ShellAPI
    {
        public const int WM_MOUSEWHEEL = 0x020A;
        public const int VK_CONTROL = 0x11;

        private const int WM_KEYDOWN = 0x0100;
        private const int WM_KEYUP = 0x0101;
        private const int WM_SYSKEYDOWN = 0x0104;
        private const int WM_SYSKEYUP = 0x0105;
        private const int WM_MOUSEFIRST = 0x0200;
        private const int WM_MOUSELAST = 0x020E;

        public enum HookType
        {
            WH_KEYBOARD_LL = 13,
            WH_MOUSE_LL = 14
        }

        public delegate int HookProc(int nCode, IntPtr wParam, IntPtr lParam);

        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int x;
            public int y;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct MSLLHOOKSTRUCT
        {
            public POINT pt;
            public uint mouseData;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct KBDLLHOOKSTRUCT
        {
            public int vkCode;
        }

        private class Hook
        {
            public IntPtr Handle;
            public HookType Type;
            public HookProc Proc;
        }

        /// <summary>
        /// One filter serves every hook, so hooks can come and go while a message is filtered.
        /// </summary>
        private class HookFilter : IMessageFilter
        {
            public bool PreFilterMessage(ref Message m)
            {
                foreach (Hook hook in hooks.ToArray())
                {
                    object info = null;
                    if (hook.Type == HookType.WH_KEYBOARD_LL &&
                        (m.Msg == WM_KEYDOWN || m.Msg == WM_KEYUP || m.Msg == WM_SYSKEYDOWN || m.Msg == WM_SYSKEYUP))
                    {
                        KBDLLHOOKSTRUCT keyInfo = new KBDLLHOOKSTRUCT();
                        keyInfo.vkCode = (int)((long)m.WParam & 0xFFFF);
                        info = keyInfo;
                    }
                    else if (hook.Type == HookType.WH_MOUSE_LL && m.Msg >= WM_MOUSEFIRST && m.Msg <= WM_MOUSELAST)
                    {
                        MSLLHOOKSTRUCT mouseInfo = new MSLLHOOKSTRUCT();
                        mouseInfo.pt.x = Control.MousePosition.X;
                        mouseInfo.pt.y = Control.MousePosition.Y;
                        // The wheel's delta is the high word of both wParam and mouseData.
                        if (m.Msg == WM_MOUSEWHEEL) mouseInfo.mouseData = (uint)((long)m.WParam & 0xFFFF0000);
                        info = mouseInfo;
                    }
                    if (info == null) continue;

                    IntPtr lParam = Marshal.AllocHGlobal(Marshal.SizeOf(info));
                    try
                    {
                        Marshal.StructureToPtr(info, lParam, false);
                        if (hook.Proc(0, (IntPtr)m.Msg, lParam) != 0) return true;
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(lParam);
                    }
                }
                return false;
            }
        }

        private static List<Hook> hooks = new List<Hook>();
        private static HookFilter filter;
        private static int lastHookHandle;

        public static IntPtr SetWindowsHookEx(HookType hookType, HookProc lpfn, IntPtr hMod, int dwThreadId)
        {
            if (filter == null)
            {
                filter = new HookFilter();
                Application.AddMessageFilter(filter);
            }
            Hook hook = new Hook();
            hook.Handle = (IntPtr)(++lastHookHandle);
            hook.Type = hookType;
            hook.Proc = lpfn;
            hooks.Add(hook);
            return hook.Handle;
        }

        public static bool UnhookWindowsHookEx(IntPtr hhk)
        {
            return hooks.RemoveAll(delegate(Hook hook) { return hook.Handle == hhk; }) > 0;
        }

        /// <summary>
        /// Each hook here sees every message in turn, so nothing is left to call.
        /// </summary>
        public static int CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam)
        {
            return 0;
        }

        /// <summary>
        /// The hooks here need no module, so this gives the handle of the module holding them.
        /// </summary>
        public static IntPtr GetModuleHandle(string lpModuleName)
        {
            return Marshal.GetHINSTANCE(typeof(ShellAPI).Module);
        }

        /// <summary>
        /// Only the modifier keys' state is known without a hook of its own.
        /// </summary>
        public static short GetAsyncKeyState(int vKey)
        {
            Keys modifier = (vKey == VK_CONTROL) ? Keys.Control : Keys.None;
            return (modifier != Keys.None && (Control.ModifierKeys & modifier) == modifier) ? unchecked((short)0x8000) : (short)0;
        }

        /// <summary>
        /// The message reaches the window's WndProc later, on the window's own thread.
        /// </summary>
        public static bool PostMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam)
        {
            Control target = Control.FromHandle(hWnd);
            if (target == null) return false;
            MethodInfo wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);
            object[] message = new object[] { Message.Create(hWnd, Msg, wParam, lParam) };
            target.BeginInvoke(new MethodInvoker(delegate { wndProc.Invoke(target, message); }));
            return true;
        }

        /// <summary>
        /// There are no visual themes here: nothing changes.
        /// </summary>
        public static int SetWindowTheme(IntPtr hWnd, string pszSubAppName, string pszSubIdList)
        {
            return 0;
        }

        public static IntPtr FindWindow(string lpClassName, string lpWindowName)
        {
            foreach (Form form in Application.OpenForms)
            {
                if (Matches(form, lpClassName, lpWindowName)) return form.Handle;
            }
            return IntPtr.Zero;
        }

        public static IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, string lpszWindow)
        {
            Control parent = Control.FromHandle(hwndParent);
            if (parent == null) return IntPtr.Zero;
            bool after = (hwndChildAfter == IntPtr.Zero);
            foreach (Control child in parent.Controls)
            {
                if (after && Matches(child, lpszClass, lpszWindow)) return child.Handle;
                if (child.IsHandleCreated && child.Handle == hwndChildAfter) after = true;
            }
            return IntPtr.Zero;
        }

        private static bool Matches(Control control, string className, string windowName)
        {
            return (className == null || control.Name == className) && (windowName == null || control.Text == windowName);
        }

        public static int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount)
        {
            Control control = Control.FromHandle(hWnd);
            string text = (control == null) ? "" : control.Text;
            if (text.Length > nMaxCount - 1) text = text.Substring(0, Math.Max(nMaxCount - 1, 0));
            lpString.Length = 0;
            lpString.Append(text);
            return text.Length;
        }

        public static bool GetWindowRect(IntPtr hWnd, out RECT lpRect)
        {
            lpRect = new RECT();
            Control control = Control.FromHandle(hWnd);
            if (control == null) return false;
            Rectangle bounds = (control.Parent == null) ? control.Bounds : control.Parent.RectangleToScreen(control.Bounds);
            lpRect.Left = bounds.Left;
            lpRect.Top = bounds.Top;
            lpRect.Right = bounds.Right;
            lpRect.Bottom = bounds.Bottom;
            return true;
        }

        public static IntPtr GetForegroundWindow()
        {
            Form active = Form.ActiveForm;
            return (active == null) ? IntPtr.Zero : active.Handle;
        }

        /// <summary>
        /// Activates the form after the current message, and puts the focus back in the control
        /// that last had it, as Windows does for the window brought to the front.
        /// </summary>
        public static bool SetForegroundWindow(IntPtr hWnd)
        {
            Form form = Control.FromHandle(hWnd) as Form;
            if (form == null) return false;
            form.BeginInvoke(new MethodInvoker(delegate
            {
                // An edit control keeps its caret and selection, as on Windows.
                TextBoxBase box = form.ActiveControl as TextBoxBase;
                int start = (box == null) ? 0 : box.SelectionStart;
                int length = (box == null) ? 0 : box.SelectionLength;
                form.Activate();
                if (form.ActiveControl != null) form.ActiveControl.Focus();
                if (box != null) box.Select(start, length);
            }));
            return true;
        }
    }
}
