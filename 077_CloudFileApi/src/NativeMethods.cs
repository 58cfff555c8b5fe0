using System;
using System.Runtime.InteropServices;
using Vanara.PInvoke;

namespace CloudFileApi
{
	/// <summary>
	/// The ntdll declarations that the lock check calls (Windows only).
	/// </summary>
	internal static class NativeMethods
	{
		[DllImport("ntdll.dll", ExactSpelling = true)]
		internal static extern uint NtQueryInformationFile(HFILE fileHandle, ref IO_STATUS_BLOCK IoStatusBlock, IntPtr pInfoBlock, uint length, FILE_INFORMATION_CLASS fileInformation);

		[StructLayout(LayoutKind.Sequential)]
		internal struct IO_STATUS_BLOCK
		{
			public IntPtr Status;
			public IntPtr Information;
		}

		internal enum FILE_INFORMATION_CLASS
		{
			FileProcessIdsUsingFileInformation = 47,
		}
	}
}
