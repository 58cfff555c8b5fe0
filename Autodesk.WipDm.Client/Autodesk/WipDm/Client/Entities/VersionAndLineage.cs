using Autodesk.Extensions;
using System;
using System.Collections.Generic;

namespace Autodesk.WipDm.Client.Entities
{
    /// <summary>
    /// A version together with its lineage.
    /// </summary>
    public class VersionAndLineage
    {
        public VersionedFile VersionedFile { get; set; }

        public Lineage Lineage { get; set; }
    }
}
