using Autodesk.Extensions;
using System;
using System.Collections.Generic;

namespace Autodesk.WipDm.Client.Entities
{
    /// <summary>
    /// The folder at the end of the path, and the folders made to reach it.
    /// </summary>
    public class GetOrCreateFolderPathResponse
    {
        public Folder Folder { get; set; }

        public List<Folder> CreatedFolders { get; set; } = new List<Folder>();
    }
}
