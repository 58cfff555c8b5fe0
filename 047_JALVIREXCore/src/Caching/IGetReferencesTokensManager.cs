using System.Collections.Generic;
using JALVIREX.Core.Utils;

namespace JALVIREX.Core.Caching
{
    /// <summary>
    /// Provides methods for resolving tokens.
    /// </summary>
    internal interface IGetReferencesTokensManager
    {
        /// <summary>
        /// Resolves tokens for cache key.
        /// </summary>
        /// <param name="file"></param>
        /// <param name="inputProperties"></param>
        /// <param name="tokens"></param>
        void ResolveTokens(SourceFile file, IDictionary<string, string> inputProperties, out string[] tokens);
    }
}
