using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using JALVIREX.Core.Configuration.Currencies;
using JALVIREX.Core.Utils;

namespace JALVIREX.Core.FileReferences
{
    /// <summary>
    /// Provides methods and for File references.
    /// </summary>
    public interface IFileReferenceService
    {
        /// <summary>
        /// Gets all file references contained by the file.
        /// </summary>
        /// <param name="file"></param>
        /// <param name="properties"></param>
        /// <returns></returns>
        GetReferencesResult GetReferences(string file, IDictionary<string, string> properties);

        /// <summary>
        /// Gets all supported references
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        IEnumerable<ReferencesCfg> UpdateSupported(string file);

        /// <summary>
        /// Updates references based upon inputRefs.
        /// </summary>
        /// <param name="file"></param>
        /// <param name="references"></param>
        /// <param name="properties"></param>
        /// <returns></returns>
        UpdateReferencesResult UpdateReferences(string file, FileReferenceIn[] references, IDictionary<string, string> properties);

        /// <summary>
        /// Asyncronously Gets all file references of the file
        /// </summary>
        /// <param name="file"></param>
        /// <param name="properties"></param>
        /// <param name="token"></param>
        /// <param name="goDeep"></param>
        /// <returns></returns>
        Task<GetReferencesResults> GetReferences(string file, IDictionary<string, string> properties, CancellationToken token, bool goDeep = false);
    }
}
