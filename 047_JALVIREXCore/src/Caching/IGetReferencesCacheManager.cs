using System.Collections.Generic;
using JALVIREX.Core.FileReferences;

namespace JALVIREX.Core.Caching
{
    /// <summary>
    /// Provides methods to save and retrieve an items form cache.
    /// </summary>
    internal interface IGetReferencesCacheManager
    {
        /// <summary>
        /// Gets an item from cache.
        /// </summary>
        /// <param name="fileFullName"></param>
        /// <param name="properties"></param>
        /// <param name="exceptionMsg"></param>
        /// <returns></returns>
        GetReferencesResult GetItem(string fileFullName, IDictionary<string, string> properties, ref string exceptionMsg);

        /// <summary>
        /// Inserts an item in cache.
        /// </summary>
        /// <param name="fileFullName"></param>
        /// <param name="properties"></param>
        /// <param name="getReferencesResult"></param>
        /// <param name="exceptionMsg"></param>
        /// <returns></returns>
        bool SetItem(string fileFullName, IDictionary<string, string> properties, GetReferencesResult getReferencesResult, ref string exceptionMsg);
    }
}
