/*
 * Exposes two native Win32 calls: ShowWindow from user32 and AllocConsole from kernel32.
 */
using System;
using System.Runtime.InteropServices;

namespace SystemMechanic.Interop
{
	internal static class NativeMethods
	{
		[DllImport("user32.dll")]
		internal static extern int ShowWindow(IntPtr hWnd, uint Msg);

		[DllImport("kernel32.dll")]
		internal static extern bool AllocConsole();
	}
}
