using Autodesk.Common.IO;
using Melvitia.RemoteFileSystem.Contracts;
using System;
using System.Collections.Generic;

namespace Melvitia.Core
{
    /// <summary>An opaque structure to hold cached backreferences on specific items.</summary>
    internal interface IBackreferenceCache : IDisposable
    {
        /// <summary>
        /// Records a parent reference for a child path; entries are removed by RemoveBackReference.
        /// </summary>
        void AddBackReference(FileRelativePath child, IFileSystemReference parentId);
        /// <summary>
        /// Returns every parent reference recorded for the child path.
        /// </summary>
        IReadOnlyCollection<IFileSystemReference> GetBackReferences(FileRelativePath child);
        void RemoveBackReference(FileRelativePath child);
    }
}
