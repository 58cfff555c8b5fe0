using Autodesk.Extensions;
using System;
using System.Collections.Generic;

namespace Autodesk.WipDm.Client.Entities
{
    /// <summary>
    /// One moved folder.
    /// </summary>
    public class MovedFolder
    {
        public Urn EntityUrn { get; set; }

        public Urn TargetUrn { get; set; }
    }
}
