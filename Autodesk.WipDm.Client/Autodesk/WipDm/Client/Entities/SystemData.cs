using Autodesk.Extensions;
using System;
using System.Collections.Generic;

namespace Autodesk.WipDm.Client.Entities
{
    /// <summary>
    /// Facts about the service the client talks to.
    /// </summary>
    public class SystemData
    {
        public string AcmNamespace { get; set; }

        public string RootFolderUrn { get; set; }

        /// <summary>The most objects one request may create or change.</summary>
        public int MaxObjectLimit { get; set; }
    }
}
