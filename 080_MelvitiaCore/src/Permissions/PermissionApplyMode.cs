namespace Melvitia.Core.Permissions
{
	/// <summary>
	/// Whether to reapply only the changed subtrees or the whole subscription.
	/// </summary>
	internal enum PermissionApplyMode
	{
		AffectedSubtrees = 0,
		FullSubscription = 1
	}
}
