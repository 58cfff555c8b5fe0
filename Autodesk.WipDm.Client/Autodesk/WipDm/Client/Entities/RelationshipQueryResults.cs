using Autodesk.Extensions;
using System;
using System.Collections.Generic;

namespace Autodesk.WipDm.Client.Entities
{
    /// <summary>
    /// The relationships found and the versions they reach.
    /// </summary>
    public class RelationshipQueryResults
    {
        public List<Relationship> Relationships { get; set; } = new List<Relationship>();

        public List<VersionAndLineage> VersionedFiles { get; set; } = new List<VersionAndLineage>();
    }
}
