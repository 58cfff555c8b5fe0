using Autodesk.Extensions;
using System;
using System.Collections.Generic;

namespace Autodesk.WipDm.Client.Entities
{
    public class MoveFoldersRequest : WipDmRequest
    {
        public ICollection<Urn> SourceFolderUrns { get; set; }

        public Urn TargetUrn { get; set; }
    }
}
