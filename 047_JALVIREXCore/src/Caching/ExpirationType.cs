namespace JALVIREX.Core.Caching
{
    /// <summary>
    /// Specifies item expiration type.
    /// </summary>
    public enum ExpirationType
    {
        /// <summary>
        /// An absolute expiration.
        /// </summary>
        Absolute,

        /// <summary>
        /// An sliding expiration.
        /// </summary>
        Sliding
    }
}
