using Autodesk.Extensions;
using System;
using System.Collections.Generic;

namespace Autodesk.WipDm.Client.Entities
{
    public class GetFolderRequest : WipDmRequest
    {
        public Urn Urn { get; set; }
    }
}
