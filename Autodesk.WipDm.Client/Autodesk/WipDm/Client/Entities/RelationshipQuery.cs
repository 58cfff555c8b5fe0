using Autodesk.Extensions;
using System;
using System.Collections.Generic;

namespace Autodesk.WipDm.Client.Entities
{
    /// <summary>
    /// Which relationships to follow from which versions; Recursion 0 means no limit.
    /// </summary>
    public class RelationshipQuery
    {
        public RelationshipQueryAlgorithm Algorithm { get; set; }

        public RelationshipQueryDirection Direction { get; set; }

        public List<RelationshipType> RelationshipTypes { get; set; }

        public int Recursion { get; set; }

        public HashSet<Urn> StartNodeUrns { get; set; }

        public List<string> EntityTypes { get; set; }

        public DateTimeOffset? HistoricalTime { get; set; }
    }
}
