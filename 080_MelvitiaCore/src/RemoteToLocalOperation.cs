namespace Melvitia.Core
{
    /// <summary>
    /// Kind of operation applied from the remote side to the local workspace.
    /// </summary>
    public enum RemoteToLocalOperation
    {
        /// <summary>
        /// The values are explicit, so existing numbers stay fixed when members are added.
        /// </summary>
        Add = 0,
        Update = 1,
        Move = 2,
        Delete = 3,
        /// <summary>
        /// Used when an operation cannot be classified as one of the other kinds.
        /// </summary>
        Unknown = 4,
    }
}
