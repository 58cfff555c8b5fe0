using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Autodesk.Common.IO;
using Melvitia.Server.Core.Providers;

[assembly: InternalsVisibleTo("Melvitia.Server.Core.UnitTests.Drive.External")]

namespace Melvitia.Server.Core.Drive.Interfaces
{
    /// <summary>
    /// Interface to represent a drive entry in the Files view.
    /// </summary>
    internal interface IDrive
    {
        /// <summary>
        /// Gets raised when an item gets added or updated on the drive.
        /// </summary>
        event EventHandler<AddOrUpdateEventArgs> ItemAddedOrUpdated;

        /// <summary>
        /// Gets the name of the drive as it should appear as in the files view.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the unique Id of this drive.
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// Returns the root <see cref="Providers.CoreItem"/> for the drive.
        /// </summary>
        CoreItem RootItem { get; }

        /// <summary>
        /// Gets the <see cref="CoreItem"/> specified by the given <see cref="RelativePath"/>.
        /// A Drive is responsible for updating the <see cref="CoreItem"/> if it has changed since
        /// the last time it was requested.
        /// </summary>
        /// <param name="executionContext">The execution context for the request.</param>
        /// <param name="relativePaths">The <see cref="RelativePath"/>s</param>
        /// <returns>
        /// The CoreItems corresponding to the request sans errors. Could be partial or empty.
        /// With any errors and notification consuming the message and updating state as needed.
        /// </returns>
        IDictionary<RelativePath, CoreItem> GetItemsByRelativePath(CoreExecutionContext executionContext, IEnumerable<RelativePath> relativePaths);

        /// <summary>
        /// Gets the path within the WS where the item exists.
        /// </summary>
        /// <param name="item">An item within the drive.</param>
        /// <returns>The file path to the item within the workspace.</returns>
        FileSystemPath GetWorkspacePath(CoreItem item);

        /// <summary>
        /// Gets the RelativeFolderPath where Drag/Drop and Save As files should be copied to.
        /// </summary>
        /// <param name="executionContext">The execution context.</param>
        /// <param name="topLevelPaths">A RelativePath to a file/folder to copy</param>
        /// <returns>RelativePath to copy files to</returns>
        FolderRelativePath GetRelatedDataFolder(CoreExecutionContext executionContext, IEnumerable<RelativePath> topLevelPaths);

        /// <summary>
        /// Copies the specified file to the specified location in the drive.
        /// </summary>
        /// <param name="executionContext">The execution context.</param>
        /// <param name="fileToCopy">The file to copy to the drive.</param>
        /// <param name="workspaceLocation">The RelativePath where the file should be copied to.</param>
        /// <param name="referencesToUpdate">The references that should be updated if the file connector supports it.</param>
        void CopyFileToWorkspace(CoreExecutionContext executionContext, FilePath fileToCopy, FileRelativePath workspaceLocation, IEnumerable<UpdatedReference> referencesToUpdate);
    }
}
