using Autodesk.Extensions;
using System;
using System.Collections.Generic;

namespace Autodesk.WipDm.Client.Entities
{
    public class GetFolderParentsRequest : WipDmRequest
    {
        public Urn Urn { get; set; }
    }
}
