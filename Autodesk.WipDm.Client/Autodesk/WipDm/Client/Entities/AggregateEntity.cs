using Autodesk.Extensions;
using System;
using System.Collections.Generic;

namespace Autodesk.WipDm.Client.Entities
{
    /// <summary>
    /// The operations to run on one entity once it is created.
    /// </summary>
    public class AggregateEntity
    {
        public Urn EntityUrn { get; set; }

        public List<Operation> Operations { get; set; } = new List<Operation>();
    }
}
