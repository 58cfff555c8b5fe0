/*
 * Specific operation a job performs, from file and folder changes to subscription, scan and
 * permissions work.
 */
namespace Melvitia.Core.JobProcessor
{
	public enum JobType
	{
		Undefined,
		CreateFile,
		CreateFolder,
		DeleteFile,
		DeleteFolder,
		MoveFile,
		MoveFolder,
		UpdateFile,
		Test,
		SubscribeToProject,
		UnsubscribeFromProject,
		ResubscribeToProject,
		ScanProject,
		ApplyPermissions,
	}
}
