/*
 * Managed mirror of the Win32 MONITORINFO structure for interop calls.
 */
using System.Runtime.InteropServices;

namespace talnenia.Infrastructure
{
    [StructLayout(LayoutKind.Sequential)]
    public struct NATIVE_MONITORINFO
    {
        public int Size;//sizeof(MONITORINFO)
        public NATIVE_RECT Monitor;//display area
        public NATIVE_RECT WorkArea;//minus Taskbar
        /// <summary>
        /// Bit value 1 marks the primary monitor.
        /// </summary>
        public uint Flags;
    }
}
