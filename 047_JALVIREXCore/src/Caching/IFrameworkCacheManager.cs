using System.Threading.Tasks;

namespace JALVIREX.Core.Caching
{
    /// <summary>
    /// A CacheData interface to read CacheData.
    /// </summary>
    internal interface IFrameworkCacheManager
    {
        /// <summary>
        /// Gets the cache state.
        /// </summary>
        FrameworkCacheState CacheState { get; }
        
        /// <summary>
        /// Reads the Cache configuration file asyncronously.
        /// </summary>
        /// <returns></returns>
        Task InitializeAsync();

        /// <summary>
        /// Create token based on token params
        /// </summary>
        /// <param name="lastWrittenTime"></param>
        /// <param name="fileName"></param>
        /// <param name="tokens"></param>
        /// <returns></returns>
        string CreateToken(string lastWrittenTime, string fileName, params string[] tokens);
    }
}
