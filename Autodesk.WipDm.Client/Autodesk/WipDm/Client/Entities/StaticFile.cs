using Autodesk.Extensions;
using System;
using System.Collections.Generic;

namespace Autodesk.WipDm.Client.Entities
{
    /// <summary>
    /// A file that has no versions.
    /// </summary>
    public class StaticFile
    {
        public Urn Urn { get; set; }

        public string Name { get; set; } = "";

        public Urn ParentFolderUrn { get; set; }
    }
}
