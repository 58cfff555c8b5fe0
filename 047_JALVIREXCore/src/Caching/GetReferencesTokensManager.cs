using System;
using System.Collections.Generic;
using System.Linq;
using JALVIREX.Core.Utils;

namespace JALVIREX.Core.Caching
{
    /// <summary>
    /// The request options that make a cached result differ: every input property, as "name=value",
    /// in name order.
    /// </summary>
    internal sealed class GetReferencesTokensManager : IGetReferencesTokensManager
    {
        public void ResolveTokens(SourceFile file, IDictionary<string, string> inputProperties, out string[] tokens)
        {
            tokens = (inputProperties ?? new Dictionary<string, string>())
                .OrderBy(p => p.Key, StringComparer.OrdinalIgnoreCase)
                .Select(p => p.Key.ToUpperInvariant() + "=" + p.Value)
                .ToArray();
        }
    }
}
