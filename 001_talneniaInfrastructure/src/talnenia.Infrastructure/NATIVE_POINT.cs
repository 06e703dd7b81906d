using System.Runtime.InteropServices;

namespace talnenia.Infrastructure
{
    [StructLayout(LayoutKind.Sequential)]
    public struct NATIVE_POINT
    {
        public int X;
        public int Y;
    }
}
