/*
 * Immutable record of a sync result: folder URNs, affected parent-folder URNs, subscription flag,
 * apply success, failed-change count.
 */
using System.Collections.Generic;

namespace Melvitia.Core
{
	internal sealed record SyncOutcome(
		IReadOnlyCollection<string> FolderUrns,
		IReadOnlyCollection<string> AffectedFileParentFolderUrns,
		bool IsInitialSubscription,
		bool ApplyChangesSucceeded,
		int FailedChangesCount);
}
