using Autodesk.Extensions;
using System;
using System.Collections.Generic;

namespace Autodesk.WipDm.Client.Entities
{
    /// <summary>
    /// An action to run on an entity, or to skip when Suppress is set.
    /// </summary>
    public class Operation
    {
        public Action Action { get; set; }

        public bool Suppress { get; set; }

        public Dictionary<string, string> Parameters { get; set; }
    }
}
