using Autodesk.Extensions;
using System;
using System.Collections.Generic;

namespace Autodesk.WipDm.Client.Entities
{
    /// <summary>
    /// An entity found by path: a file or a folder.
    /// </summary>
    public class EntityVariant
    {
        public VersionAndLineage VersionedFile { get; set; }

        public Folder Folder { get; set; }
    }
}
