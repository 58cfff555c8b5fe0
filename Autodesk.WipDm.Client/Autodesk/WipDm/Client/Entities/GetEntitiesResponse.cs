using Autodesk.Extensions;
using System;
using System.Collections.Generic;

namespace Autodesk.WipDm.Client.Entities
{
    /// <summary>
    /// The entities asked for by URN.
    /// </summary>
    public class GetEntitiesResponse
    {
        public List<Folder> Folders { get; set; } = new List<Folder>();

        public List<VersionAndLineage> VersionedFiles { get; set; } = new List<VersionAndLineage>();
    }
}
