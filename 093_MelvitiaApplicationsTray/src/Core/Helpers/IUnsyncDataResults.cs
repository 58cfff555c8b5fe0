using System.Collections.Generic;

namespace Melvitia.Core.Helpers
{
    /// <summary>
    /// The items below a folder that are not in sync, by kind, as full paths.
    /// </summary>
    public interface IUnsyncDataResults
    {
        bool HasUnsyncData { get; }
        IEnumerable<string> UnsyncFiles { get; }
        IEnumerable<string> UnsyncFolders { get; }
        IEnumerable<string> UntrackedFiles { get; }
        IEnumerable<string> UnfinishedHydrations { get; }
        IEnumerable<string> UnfinishedDehydrations { get; }
    }
}
