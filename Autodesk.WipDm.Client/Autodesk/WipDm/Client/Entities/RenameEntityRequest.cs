using Autodesk.Extensions;
using System;
using System.Collections.Generic;

namespace Autodesk.WipDm.Client.Entities
{
    public class RenameEntityRequest : WipDmRequest
    {
        public Urn Urn { get; set; }

        public string NewName { get; set; }

        public string NewTitle { get; set; }

        public string NewLineageTitle { get; set; }
    }
}
