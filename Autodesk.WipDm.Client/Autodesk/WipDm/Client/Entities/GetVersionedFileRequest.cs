using Autodesk.Extensions;
using System;
using System.Collections.Generic;

namespace Autodesk.WipDm.Client.Entities
{
    public class GetVersionedFileRequest : WipDmRequest
    {
        public Urn Urn { get; set; }
    }
}
