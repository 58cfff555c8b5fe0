using Autodesk.Extensions;
using System;
using System.Collections.Generic;

namespace Autodesk.WipDm.Client.Entities
{
    /// <summary>
    /// The versions made and the outcome of their aggregate operations.
    /// </summary>
    public class CreateVersionedFilesResponse
    {
        public List<VersionAndLineage> LineageAndVersions { get; set; } = new List<VersionAndLineage>();

        public List<AggregateResult> AggregateResults { get; set; }
    }
}
