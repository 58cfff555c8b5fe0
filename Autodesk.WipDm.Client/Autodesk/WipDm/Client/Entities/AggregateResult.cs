using Autodesk.Extensions;
using System;
using System.Collections.Generic;

namespace Autodesk.WipDm.Client.Entities
{
    /// <summary>
    /// The outcome of one aggregate operation.
    /// </summary>
    public class AggregateResult
    {
        public Urn EntityUrn { get; set; }

        public Operation Operation { get; set; }

        public Status Status { get; set; }

        public ApiError ApiError { get; set; }
    }
}
