using System.Collections.Generic;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.Interfaces;
using Autodesk.Extensions;

namespace Melvitia.Applications.Tray.ShellBoost
{
    /// <summary>
    /// Capture information about a failed browse mount due to unexpected local items in the browse folder <see cref="BrowseLocationMount" />
    /// </summary>
    internal sealed class DriveMountFailedDueToUnexpectedItemsArgs : IDriveMountFailedEventArgs, IDriveMountFailedDueToUnexpectedItemsArgs
    {
        /// <summary>
        /// The list of unexpected paths
        /// </summary>
        public IEnumerable<FileSystemPath> UnexpectedPaths { get; }

        /// <summary>
        /// Construct the class with the contextual information to send to an <see cref="DriveMountFailed" /> call
        /// </summary>
        /// <param name="unexpectedPaths">A list of unexpected file system paths</param>
        public DriveMountFailedDueToUnexpectedItemsArgs(IEnumerable<FileSystemPath> unexpectedPaths)
        {
            // The sequence is stored as given, not copied, so it is enumerated lazily each time it
            // is read.
            Check.IsNotNull(unexpectedPaths, nameof(unexpectedPaths));
            this.UnexpectedPaths = unexpectedPaths;
        }
    }
}
