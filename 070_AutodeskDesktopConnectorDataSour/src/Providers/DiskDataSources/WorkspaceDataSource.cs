/*
 * Declares the abstract disk workspace contract on top of DriveDataSource: resolving relative
 * paths to full paths, setting a junction point, creating placeholder files, rewriting file
 * references and mapping paths. Implementations supply every behaviour; this type holds no state.
 */
using System.Collections.Generic;
using System.Collections.Concurrent;
using Autodesk.Common.IO;
using Autodesk.DesktopConnector.DataSources.API.CoreServices;
using Autodesk.DesktopConnector.DataSources.API.DiskConnector;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;

namespace Autodesk.DesktopConnector.DataSources.API.Providers.DiskDataSources
{
    public abstract class WorkspaceDataSource : DriveDataSource.DriveDataSource
    {
        public abstract string RelativePathToFullPath(RelativePath relativePath);
        public abstract void SetJunctionPoint(FolderPath junctionPoint);
        public abstract void CreateDummyFiles(IEnumerable<FileRelativePath> paths);
        public abstract void FixReferences(FilePath fileToFix, FilePath finalDestinationPath,
            FilePath inventorProjectFileFullPath, UpdatedReference[] updatedReferences);
        /// <summary>
        /// The prefix overrides dictionary is passed alongside a default path, leaving it to each
        /// implementation how source prefixes choose between them.
        /// </summary>
        public abstract RelativePath GetMappedPath(RelativePath sourceRelativePath, RelativePath defaultRelativePath,
            IDictionary<RelativePath, RelativePath> pathPrefixOverrides);

        public abstract void OverrideRootPathLength(int length);

        public abstract bool DoDwgsRequireInventorProjectFile(IEnumerable<FilePath> dwgFiles);
    }
}
