/*
 * Checks whether a project folder exceeds a given numeric threshold.
 */
using Autodesk.Common.IO;

namespace Melvitia.Core.Migrations.BulkChanges
{
	internal interface IBulkChangesMigratorScanner
	{
		bool CheckProjectExceedsThreshold(FolderPath projectRoot, int threshold);
	}
}
