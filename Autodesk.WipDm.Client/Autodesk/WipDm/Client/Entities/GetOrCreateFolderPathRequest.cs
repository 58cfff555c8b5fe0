using Autodesk.Extensions;
using System;
using System.Collections.Generic;

namespace Autodesk.WipDm.Client.Entities
{
    public class GetOrCreateFolderPathRequest : WipDmRequest
    {
        public Urn StartingFolderUrn { get; set; }

        public string Path { get; set; } = "";
    }
}
