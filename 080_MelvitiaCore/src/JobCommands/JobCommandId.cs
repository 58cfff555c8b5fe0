/*
 * Lists the commands a job can carry, with Undefined as the zero default.
 */
namespace Melvitia.Core.JobCommands
{
	public enum JobCommandId
	{
		Undefined,
		Separator,
		GoToFolder,
		Undo,
		RetrySyncError,
		SupportDiagnostics,
		ResolveConflict,
		RetrySubscriptionError,
		RemoveSubscriptionError,
		RetryScanError,
		RetryPermissionsError,
		NamingValidator,
	}
}
