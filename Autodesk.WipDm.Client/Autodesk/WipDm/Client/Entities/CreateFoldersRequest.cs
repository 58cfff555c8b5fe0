using Autodesk.Extensions;
using System;
using System.Collections.Generic;

namespace Autodesk.WipDm.Client.Entities
{
    public class CreateFoldersRequest : WipDmRequest
    {
        public IEnumerable<Folder> Folders { get; set; }
    }
}
