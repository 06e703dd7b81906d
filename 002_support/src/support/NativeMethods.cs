using System;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32.SafeHandles;

namespace talnenia.SSDefs
{
    /// <summary>
    /// Windows Installer (msi.dll) calls that read the product code of the downloaded engine package.
    /// </summary>
    internal static class NativeMethods
    {
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        internal static extern uint MsiSetInternalUI(uint dwUILevel, IntPtr phWnd);

        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        internal static extern uint MsiOpenPackageW(string szPackagePath, out MsiHandle hProduct);

        [DllImport("msi.dll")]
        internal static extern uint MsiCloseHandle(IntPtr hAny);

        [DllImport("msi.dll", CharSet = CharSet.Unicode, EntryPoint = "MsiGetProductPropertyW")]
        private static extern uint MsiGetProductProperty(MsiHandle hProduct, string szProperty, StringBuilder lpValueBuf, ref uint pcchValueBuf);

        internal static uint MsiGetProductProperty(MsiHandle hProduct, string szProperty, out string value)
        {
            uint length = 256;
            StringBuilder buffer = new StringBuilder((int)length);
            uint result = MsiGetProductProperty(hProduct, szProperty, buffer, ref length);
            value = buffer.ToString();
            return result;
        }
    }

    /// <summary>
    /// An open Windows Installer handle, closed with MsiCloseHandle.
    /// </summary>
    internal sealed class MsiHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        private MsiHandle()
            : base(true)
        {
        }

        protected override bool ReleaseHandle()
        {
            return NativeMethods.MsiCloseHandle(handle) == 0;
        }
    }

    internal enum InstallUILevels : uint
    {
        InstallUILevelNone = 2
    }
}
