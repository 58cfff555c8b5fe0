using System.Collections.Generic;
using System.Threading;

namespace JALVIREX.Core.FileReferences
{
    /// <summary>
    /// Offers a shallow and a deep reference lookup, both returning GetReferencesResults. Only
    /// GetReferencesDeep takes a CancellationToken, so a shallow lookup cannot be cancelled here.
    /// </summary>
    internal interface IGetReferencesHelper
    {
        /// <summary>
        /// Gets all file references of the file
        /// </summary>
        /// <param name="file"></param>
        /// <param name="properties"></param>
        /// <returns></returns>
        GetReferencesResults GetReferences(string file, IDictionary<string, string> properties);

        /// <summary>
        /// Deep gets all file references of the file
        /// </summary>
        /// <param name="file"></param>
        /// <param name="properties"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        GetReferencesResults GetReferencesDeep(string file, IDictionary<string, string> properties, CancellationToken token);
    }
}
