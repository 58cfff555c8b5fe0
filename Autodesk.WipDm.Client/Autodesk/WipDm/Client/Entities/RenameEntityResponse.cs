using Autodesk.Extensions;
using System;
using System.Collections.Generic;

namespace Autodesk.WipDm.Client.Entities
{
    /// <summary>
    /// The renamed file or folder.
    /// </summary>
    public class RenameEntityResponse
    {
        public VersionAndLineage VersionedFile { get; set; }

        public Folder Folder { get; set; }

        public StaticFile StaticFile { get; set; }
    }
}
