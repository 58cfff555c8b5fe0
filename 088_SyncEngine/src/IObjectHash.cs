namespace SyncEngine
{
    /// <summary>
    /// A hash that identifies an object in the store.
    /// </summary>
    public interface IObjectHash
    {
        /// <summary>
        /// The store key of an object, as a string.
        /// </summary>
        string Value { get; }
    }
}
