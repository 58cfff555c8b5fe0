using Autodesk.Extensions;
using System;
using System.Collections.Generic;

namespace Autodesk.WipDm.Client.Entities
{
    public class CreateVersionedFilesRequest : WipDmRequest
    {
        public List<VersionAndLineage> VersionsAndLineages { get; set; } = new List<VersionAndLineage>();

        public bool CopyRelationships { get; set; }

        public List<AggregateEntity> AggregateEntities { get; set; } = new List<AggregateEntity>();

        public List<Relationship> Relationships { get; set; } = new List<Relationship>();
    }
}
