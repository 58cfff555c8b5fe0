using System.Collections.Generic;

namespace Melvitia.FileSystem.Common.Contracts
{
    /// <summary>Remembers the too-long paths found under a subscription folder.</summary>
    public interface ISubscriptionLongPathChecker
    {
        IEnumerable<string> GetLongPaths(string driveType, FileSystemId folderId);

        void SetLongPaths(string driveType, FileSystemId folderId, IEnumerable<string> longPaths);
    }
}
