using System.Collections.Generic;

namespace Melvitia.FileSystem.Common.Contracts
{
    /// <summary>Remembers the paths with trailing whitespace found under a subscription folder.</summary>
    public interface ISubscriptionWhitespaceChecker
    {
        IEnumerable<string> GetTrailingWhitespacePaths(string driveType, FileSystemId folderId);

        void SetTrailingWhitespacePaths(string driveType, FileSystemId folderId, IEnumerable<string> trailingWhitespacePaths);
    }
}
