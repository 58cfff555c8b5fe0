using System;
using System.Collections.Generic;

namespace Autodesk.Http
{
    /// <summary>
    /// A request a rest client sends; its <see cref="Properties"/> travel with it to the pipeline's handlers.
    /// </summary>
    public class RestMessage
    {
        public IDictionary<string, object> Properties { get; } = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
    }
}
