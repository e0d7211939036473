/*
 * Splits a command-line string into arguments with the Windows shell parser, copies each returned
 * wide string into a managed array and then frees the native block; it also declares a
 * window-message handler delegate.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security;

namespace Downloads {
	/// <summary>
	/// Wraps the shell32.dll command line parser function CommandLineToArgvW.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	internal static class NativeCommandLine {
		public static string[] SplitCommandLine(string s) {
			IntPtr ptrToSplitArgs = IntPtr.Zero;
			try {
				int numberOfArgs = 1024;
				ptrToSplitArgs = CommandLineToArgvW(s, out numberOfArgs);
				if (ptrToSplitArgs == IntPtr.Zero) {
					// A null result means parsing failed and there is no argument array to read.
					throw new Win32Exception();
				}

				var args = new string[numberOfArgs];
				for (var i = 0; i < numberOfArgs; i += 1) {
					// The native result is an array of string pointers, and entry i sits i pointer
					// widths in, so i = 2 is 16 bytes in for a 64-bit process.
					var ptrToArg = Marshal.ReadIntPtr(ptrToSplitArgs, i * Marshal.SizeOf(typeof(IntPtr)));
					args[i] = Marshal.PtrToStringUni(ptrToArg);
				}

				return args;
			} finally {
				// The shell call allocates the array, which LocalFree must release, so this runs
				// after success and after failure alike.
				LocalFree(ptrToSplitArgs);
			}
		}

		[DllImport("shell32.dll", CharSet = CharSet.Unicode)]
		private static extern IntPtr CommandLineToArgvW(
			[MarshalAs(UnmanagedType.LPWStr)] string lpCmdLine,
			out int pNumArgs);

		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern IntPtr LocalFree(IntPtr hMem);

		public delegate IntPtr WindowMessageHandler(WindowMessage uMsg, IntPtr wParam, IntPtr lParam, out bool handled);
	}
}
