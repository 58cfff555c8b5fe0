namespace JALVIREX.Core.Internal
{
    /// <summary>
    /// An enum to define loading status for an object.
    /// </summary>
    internal enum StatusType : long
    {
        /// <summary>
        /// Loading succeeded; load from scratch
        /// </summary>
        Loaded,

        /// <summary>
        /// Don't try to load - not initialized
        /// </summary>
        NotLoaded,

        /// <summary>
        /// Remote exception thrown
        /// </summary>
        RemoteExCaught,

        /// <summary>
        /// Loading in progress
        /// </summary>
        Loading,

        /// <summary>
        /// Loading failure
        /// </summary>
        LoadFailure
    }
}
