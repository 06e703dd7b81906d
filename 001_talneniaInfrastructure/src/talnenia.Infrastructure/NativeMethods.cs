using System;
using System.Runtime.InteropServices;

namespace talnenia.Infrastructure
{
    /// <summary>
    /// user32 calls of the borderless main window: sizing from its own borders and maximizing to the work area.
    /// </summary>
    public static class NativeMethods
    {
        private const int WM_GETMINMAXINFO = 0x0024;
        private const int WM_LBUTTONUP = 0x0202;
        private const int WM_SYSCOMMAND = 0x0112;
        private const int SC_SIZE = 0xF000;
        private const int MONITOR_DEFAULTTONEAREST = 2;

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetCursorPos(out NATIVE_POINT lpPoint);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern IntPtr MonitorFromWindow(IntPtr hwnd, int dwFlags);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool GetMonitorInfo(IntPtr hMonitor, ref NATIVE_MONITORINFO lpmi);

        /// <summary>
        /// Starts sizing the window from the given edge or corner, as if its own border were dragged.
        /// </summary>
        public static void DragSize(IntPtr hwnd, SizingAction sizingAction)
        {
            SendMessage(hwnd, WM_SYSCOMMAND, (IntPtr)(SC_SIZE + (int)sizingAction), IntPtr.Zero);
            SendMessage(hwnd, WM_LBUTTONUP, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// Window hook (HwndSourceHook): a maximized window without system border takes the work area of its
        /// monitor (not the whole screen, so the taskbar stays visible).
        /// </summary>
        public static IntPtr MaximizedSizeFixWindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg != WM_GETMINMAXINFO)
            {
                return IntPtr.Zero;
            }

            IntPtr monitor = MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST);
            NATIVE_MONITORINFO monitorInfo = new NATIVE_MONITORINFO();
            monitorInfo.Size = Marshal.SizeOf(typeof(NATIVE_MONITORINFO));
            if (monitor == IntPtr.Zero || !GetMonitorInfo(monitor, ref monitorInfo))
            {
                return IntPtr.Zero;
            }

            NATIVE_MINMAXINFO minMaxInfo = (NATIVE_MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(NATIVE_MINMAXINFO));
            NATIVE_RECT workArea = monitorInfo.WorkArea;
            NATIVE_RECT monitorArea = monitorInfo.Monitor;
            minMaxInfo.MaxPosition.X = Math.Abs(workArea.Left - monitorArea.Left);
            minMaxInfo.MaxPosition.Y = Math.Abs(workArea.Top - monitorArea.Top);
            minMaxInfo.MaxSize.X = Math.Abs(workArea.Right - workArea.Left);
            minMaxInfo.MaxSize.Y = Math.Abs(workArea.Bottom - workArea.Top);
            Marshal.StructureToPtr(minMaxInfo, lParam, true);
            handled = true;
            return IntPtr.Zero;
        }
    }
}
