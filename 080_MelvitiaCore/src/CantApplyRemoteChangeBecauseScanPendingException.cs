using System;
using Autodesk.Common.IO;


namespace Melvitia.Core
{
    /// <summary>
    /// When the cloud reports a change to local disk against paths, we need to check that the files include files that have been scanned. If not, that means there's a pending scan, and we can't apply the change for now.
    /// </summary>
    public sealed class CantApplyRemoteChangeBecauseScanPendingException : Exception
    {
        private FileSystemPath _pathToBeScanned;

        /// <summary>
        /// Carries the path that still needs scanning so the caller can wait for that scan and try
        /// again later.
        /// </summary>
        public CantApplyRemoteChangeBecauseScanPendingException(FileSystemPath path)
        {
            _pathToBeScanned = path;
        }

        public FileSystemPath PathToBeScanned => _pathToBeScanned;
    }
}
