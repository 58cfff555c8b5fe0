/*
 * Names the failure kinds a cloud file API exception can report, from missing paths and oplock
 * trouble to unauthorized access, ending with Unknown.
 */
namespace CloudFileApi
{
	/// <summary>
	/// https://docs.microsoft.com/en-us/windows/win32/cfapi/cloud-files-api-errors
	/// </summary>
	public enum CloudFileApiExceptionType
	{
		FileNotFound,
		DirectoryNotFound,
		PathTooLongException,
		CouldNotConnectToSyncRoot,
		CouldNotObtainOplock,
		LeadingOrTrailingWhitespace,
		NotACloudFile,
		NotInSyncWithTheCloud,
		ShortLongNameConflict,
		UnauthorizedAccess,
		Unknown
	}
}
