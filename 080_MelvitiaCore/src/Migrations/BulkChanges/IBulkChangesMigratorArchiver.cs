/*
 * Archives a project folder and exposes the root folder holding archives.
 */
using Autodesk.Common.IO;

namespace Melvitia.Core.Migrations.BulkChanges
{
	internal interface IBulkChangesMigratorArchiver
	{
		void ArchiveProject(FolderPath projectRoot);
		FolderPath ArchiveRoot { get; }
	}
}
