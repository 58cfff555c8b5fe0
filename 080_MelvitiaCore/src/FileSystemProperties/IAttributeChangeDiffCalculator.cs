/*
 * Computes file and folder attribute changes, keyed by FileSystemId, from remote properties paired
 * with stored entries; only the folder pairing marks the stored entry nullable, so a folder may
 * have no prior record.
 */
using Melvitia.Common.Utilities.Collections;
using Melvitia.FileSystem.Common.Contracts;
using System.Collections.Generic;

namespace Melvitia.Core.FileSystemProperties
{
    internal interface IAttributeChangeDiffCalculator
    {
        Dictionary<FileSystemId, FileAttributesChangeResult> FileAttributeDiff(IEnumerable<(RemoteFileProperties fileProperties, FileSystemPropertiesModel dbEntry)> joinedItems);

        Dictionary<FileSystemId, FolderAttributesChangedResult> FolderAttributeDiff(IEnumerable<(RemoteFolderProperties folderProperties, FileSystemPropertiesModel? dbEntry)> joinedItems);
    }

}
