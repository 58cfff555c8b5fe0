namespace Melvitia.Core.Permissions.Persistence
{
	/// <summary>
	/// Result of <see cref="IPermissionsPersistenceManager.MarkPermissionsAppliedAsync"/>.
	/// </summary>
	/// <param name="UpdatedCount">Rows actually stamped as applied.</param>
	/// <param name="SkippedDueToLevelChangeCount">Rows left pending because the live permission level had already diverged from the resolved snapshot.</param>
	internal readonly record struct MarkAppliedResult(int UpdatedCount, int SkippedDueToLevelChangeCount);
}
