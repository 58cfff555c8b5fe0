using Vanara.PInvoke;

namespace CloudFileApi
{
	/// <summary>
	/// The calls into ntdll that the lock check makes, behind an interface.
	/// </summary>
	internal interface INtDll
	{
		uint NtQueryInformationFile(HFILE fileHandle, ref NativeMethods.IO_STATUS_BLOCK IoStatusBlock, nint pInfoBlock, uint length, NativeMethods.FILE_INFORMATION_CLASS fileInformation);
	}
}
