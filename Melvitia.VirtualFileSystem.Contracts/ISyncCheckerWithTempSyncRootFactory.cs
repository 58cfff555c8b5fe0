using System;
using Autodesk.Common.IO;

namespace Melvitia.VirtualFileSystem.Contracts
{
    /// <summary>
    /// Makes a checker that connects a temporary sync root to tell whether placeholders on disk are
    /// in sync; disposing the checker disconnects it.
    /// </summary>
    public interface ISyncCheckerWithTempSyncRootFactory
    {
        ISyncChecker Create();

        public interface ISyncChecker : IDisposable
        {
            bool GetFilePlaceholderSynced(FilePath path);
        }
    }
}
