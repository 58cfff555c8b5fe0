using Autodesk.Extensions;
using System;
using System.Collections.Generic;

namespace Autodesk.WipDm.Client.Entities
{
    public class CreateFileStoreUrnRequest : WipDmRequest
    {
        public string FileName { get; set; } = "";

        public StorageType StorageType { get; set; }
    }
}
