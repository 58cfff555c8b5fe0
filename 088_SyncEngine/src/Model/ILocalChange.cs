using System.Collections.Generic;
using Melvitia.FileSystem.Common.Contracts;

namespace SyncEngine.Model
{
    /// <summary>
    /// The files and folders a change leaves current, and the ids it deletes.
    /// </summary>
    public interface ILocalChange
    {
        IEnumerable<SyncFile> CurrentFiles { get; }

        IEnumerable<SyncObjectId> DeletedFiles { get; }

        IEnumerable<SyncFolder> CurrentFolders { get; }

        IEnumerable<SyncObjectId> DeletedFolders { get; }
    }
}
