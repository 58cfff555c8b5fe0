using Autodesk.Extensions;
using System;
using System.Collections.Generic;

namespace Autodesk.WipDm.Client.Entities
{
    /// <summary>
    /// The moved files.
    /// </summary>
    public class MoveObjectsResponse
    {
        public List<VersionAndLineage> VersionedFiles { get; set; } = new List<VersionAndLineage>();

        public List<StaticFile> StaticFiles { get; set; } = new List<StaticFile>();
    }
}
