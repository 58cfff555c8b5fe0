using Autodesk.Common.IO;

namespace Melvitia.VirtualFileSystem.Shell
{
    /// <summary>Whether Windows Search indexes a folder.</summary>
    internal interface ISearchConfiguration
    {
        void EnableSearchIndexing(FolderPath folder);

        void DisableSearchIndexing(FolderPath folder);
    }
}
