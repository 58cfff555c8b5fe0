using Autodesk.Extensions;
using System;
using System.Collections.Generic;

namespace Autodesk.WipDm.Client.Entities
{
    /// <summary>
    /// Expiration is in seconds.
    /// </summary>
    public class GetDownloadUrlRequest : WipDmRequest
    {
        public Urn Urn { get; set; }

        public int Expiration { get; set; }
    }
}
