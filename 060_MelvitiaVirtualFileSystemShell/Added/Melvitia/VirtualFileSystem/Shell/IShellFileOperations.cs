using System.Collections.Generic;

namespace Melvitia.VirtualFileSystem.Shell
{
    /// <summary>Copies or moves items into a folder the way Explorer does.</summary>
    internal interface IShellFileOperations
    {
        void TryMoveItems(IEnumerable<string> sourcePaths, string destinationFolderPath);

        void TryCopyItems(IEnumerable<string> sourcePaths, string destinationFolderPath);
    }
}
