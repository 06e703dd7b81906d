/*
 * Managed mirror of the Win32 MINMAXINFO structure, holding five point fields.
 */
using System.Runtime.InteropServices;

namespace talnenia.Infrastructure
{
    /// <summary>
    /// Sequential layout keeps declaration order, which must match native memory.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NATIVE_MINMAXINFO
    {
        public NATIVE_POINT Reserved;
        public NATIVE_POINT MaxSize;
        public NATIVE_POINT MaxPosition;
        public NATIVE_POINT MinTrackSize;
        public NATIVE_POINT MaxTrackSize;
    }
}
