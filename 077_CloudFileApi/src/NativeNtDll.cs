/*
 * Forwards INtDll's NtQueryInformationFile call unchanged to the NativeMethods native declaration
 * and returns its status code as is.
 */
using Vanara.PInvoke;

namespace CloudFileApi
{
	internal sealed class NativeNtDll : INtDll
	{
		public uint NtQueryInformationFile(HFILE fileHandle, ref NativeMethods.IO_STATUS_BLOCK IoStatusBlock, nint pInfoBlock, uint length, NativeMethods.FILE_INFORMATION_CLASS fileInformation) =>
			NativeMethods.NtQueryInformationFile(fileHandle, ref IoStatusBlock, pInfoBlock, length, fileInformation);
	}
}
