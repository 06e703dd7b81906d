/*
 * Managed mirror of the Win32 RECT; width is Right minus Left, height is Bottom minus Top.
 */
using System.Runtime.InteropServices;

namespace talnenia.Infrastructure
{
    [StructLayout(LayoutKind.Sequential)]
    public struct NATIVE_RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }
}
