/*
 * Adapts an ICoreProvider to IDrive. It forwards name, id and root, and converts between the
 * Autodesk.Common.IO path types and the provider's strings or host-view types. CopyFileToWorkspace
 * either copies the file straight into the workspace, or first has the provider's workspace fix
 * references in a temporary copy, resolving a project file for the destination folder. In both
 * cases it then raises ItemAddedOrUpdated with the drive id and relative location.
 * GetWorkspacePath is the one place workspace locations become absolute, and copying relies on it
 * for the root.
 */
namespace Melvitia.Server.Core.Drive
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Autodesk.Common.IO;
    using Autodesk.Extensions;
    using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
    using Melvitia.Server.Core.Drive.Interfaces;
    using Melvitia.Server.Core.Providers;
    using File = System.IO.File;
    using RelativePath = Autodesk.Common.IO.RelativePath;
    using FilePath = Autodesk.Common.IO.FilePath;
    using FolderRelativePath = Autodesk.Common.IO.FolderRelativePath;
    using UpdatedReference = Melvitia.Server.Core.Drive.Interfaces.UpdatedReference;
    using FolderPath = Autodesk.Common.IO.FolderPath;

    internal class Drive : IDrive
    {
        private readonly ICoreProvider _provider;

        public event EventHandler<AddOrUpdateEventArgs> ItemAddedOrUpdated;

        internal Drive(ICoreProvider provider)
        {
            _provider = provider;
        }

        public string Name => _provider.Name;

        public Guid Id => _provider.Id;

        public CoreItem RootItem => _provider.Root;


        public IDictionary<RelativePath, CoreItem> GetItemsByRelativePath(CoreExecutionContext executionContext, IEnumerable<RelativePath> relativePaths)
        {
            Check.IsNotNull(executionContext, "executionContext");
            Check.IsNotNull(relativePaths, "relativePaths");

            // Paths go to the provider as plain strings, and the returned keys are wrapped back
            // into RelativePath. The result holds only what the provider returns, and ToDictionary
            // throws if two returned keys compare equal.
            return _provider.GetItemsByPaths(executionContext, relativePaths.Select(r => r.Value)).Select(r => new KeyValuePair<RelativePath, CoreItem>(new RelativePath(r.Key), r.Value)).ToDictionary(d => d.Key, d => d.Value);
        }


        public FolderRelativePath GetRelatedDataFolder(CoreExecutionContext executionContext, IEnumerable<RelativePath> topLevelPaths)
        {
            Check.IsNotNull(executionContext, nameof(executionContext));
            Check.IsNotNull(topLevelPaths, nameof(topLevelPaths));

            // The provider expects its own host-view RelativePath type, so each Autodesk path is
            // rewrapped.
            var topLevelPaths2 = topLevelPaths.Select(p => new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.RelativePath(p)).ToArray();

            var overrides = _provider.GetOverridePathPrefixForRelatedData(executionContext, topLevelPaths2);
            // Only the first override is used. First throws InvalidOperationException when the
            // provider returns no entries.
            var first = overrides.Values.First();
            // For example, a first override of "Projects\A" gives "Projects\A\Related Data".
            return new FolderRelativePath(Path.Combine(first.Value, "Related Data"));
        }



        public void CopyFileToWorkspace(CoreExecutionContext executionContext, FilePath fileToCopy, FileRelativePath workspaceLocation, IEnumerable<UpdatedReference> referencesToUpdate)
        {
            Check.IsNotNull(executionContext, "executionContext");
            Check.IsNotNull(fileToCopy, "fileToCopy");
            Check.IsNotNull(workspaceLocation, "workspaceLocation");
            Check.IsNotNull(referencesToUpdate, "referencesToUpdate");

            // Both the destination and the folder used for the project-file lookup are computed
            // from this root, so everything is relative to the drive's workspace.
            var workspacePath = GetWorkspacePath(RootItem);

            var finalDestinationAbsolute = new FilePath(Path.Combine(workspacePath, workspaceLocation));
            var finalDestination = new FileInfo(finalDestinationAbsolute);
            if (referencesToUpdate.Any())
            {
                // Reference fixing works on a copy, so the source file is never modified. The
                // temporary directory is disposed at the end of the block, so the fixed file must
                // be copied out inside it.
                using (var tempFolder = new TempDirectory())
                {
                    var sourceFile = new FileInfo(fileToCopy);
                    var toBeFixed = new FilePath(Path.Combine(tempFolder.FullName, sourceFile.Name));
                    File.Copy(fileToCopy, toBeFixed);

                    // The project-file lookup takes the destination folder relative to the
                    // workspace root, plus the destination's extension as the only file type in
                    // the operation.
                    var relativeFinalFolder = new FolderRelativePath(Autodesk.Common.IO.Directory.RelativePathFromFullPath(workspacePath, finalDestination.DirectoryName));
                    var inventorProjectFile = GetInventorProjectFile(executionContext, relativeFinalFolder, new[] { finalDestination.Extension });
                    FixReferences(executionContext, toBeFixed, finalDestinationAbsolute, inventorProjectFile, referencesToUpdate);

                    // Overwrite is true, so an existing workspace file at the destination is
                    // replaced by the fixed copy.
                    File.Copy(toBeFixed, finalDestinationAbsolute, true);
                }
            }
            else
            {
                File.Copy(fileToCopy, finalDestinationAbsolute, true);
            }

            // Raised only after the copy completes; an exception during copying or fixing skips
            // the notification.
            ItemAddedOrUpdated?.Invoke(this, new AddOrUpdateEventArgs(Id, workspaceLocation));
        }

        public FileSystemPath GetWorkspacePath(CoreItem item)
        {
            Check.IsNotNull(item, "item");

            var path = _provider.GetFullPathInWorkspace(item);
            // A provider that cannot place the item returns null, which becomes an
            // ArgumentException naming the item.
            if (path == null)
            {
                throw new ArgumentException($"Can not compute path for '{item.Name}'", nameof(item));
            }

            // The item's IsContainer flag picks the return type: FilePath for a file, FolderPath
            // for a container.
            if (!item.IsContainer)
            {
                return new FilePath(path);
            }

            return new FolderPath(path);
        }

        private FilePath GetInventorProjectFile(CoreExecutionContext executionContext, FolderRelativePath folderPath, IEnumerable<string> fileExtensionsInOperation)
        {
            var result = _provider.GetInventorProjectFile(executionContext, folderPath, fileExtensionsInOperation, false);
            // A null from the provider means no project file was found, and it is passed on as
            // null rather than wrapped.
            if (result == null)
            {
                return null;
            }
            return new FilePath(result);
        }

        private void FixReferences(CoreExecutionContext executionContext, FilePath pathToFix, FilePath finalDestination, FilePath inventorProjectFile, IEnumerable<UpdatedReference> referencesToUpdate)
        {
            // With no project file, an empty string is passed to the workspace instead of null.
            var inventorProjectFilePath = inventorProjectFile?.Value ?? string.Empty;

            _provider.Workspace.WorkspaceFixReferences(executionContext, pathToFix, finalDestination, inventorProjectFilePath, referencesToUpdate.Select(r => new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.UpdatedReference(r.ReferenceId, r.RelativePath)).ToArray());
        }
    }
}
