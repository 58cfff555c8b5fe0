using Autodesk.Extensions;
using System;
using System.Collections.Generic;

namespace Autodesk.WipDm.Client.Entities
{
    /// <summary>
    /// The folders and files in a folder.
    /// </summary>
    public class FolderContents
    {
        public List<Folder> Folders { get; set; } = new List<Folder>();

        public List<VersionAndLineage> VersionedFiles { get; set; } = new List<VersionAndLineage>();

        public List<StaticFile> StaticFiles { get; set; } = new List<StaticFile>();
    }
}
