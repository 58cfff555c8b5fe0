using Autodesk.Extensions;
using System;
using System.Collections.Generic;

namespace Autodesk.WipDm.Client.Entities
{
    public class GetFolderContentsRequest : WipDmRequest
    {
        public Urn Urn { get; set; }

        public bool IncludeHidden { get; set; }
    }
}
