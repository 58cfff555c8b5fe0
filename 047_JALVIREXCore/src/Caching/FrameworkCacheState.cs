namespace JALVIREX.Core.Caching
{
    /// <summary>
    /// Specifies the state of the FrameworkCache.
    /// </summary>
    internal enum FrameworkCacheState
    {
        /// <summary>
        /// Cache has not been initialized
        /// </summary>
        NotInitialized,

        /// <summary>
        /// Cache is being initialized
        /// </summary>
        Initializing,

        /// <summary>
        /// Cache has been initialized
        /// </summary>
        Initialized,

        /// <summary>
        /// Cache initialization failed
        /// </summary>
        InitFailed
    }
}
