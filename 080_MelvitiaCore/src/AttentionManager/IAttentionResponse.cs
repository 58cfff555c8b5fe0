namespace Melvitia.Core.AttentionManager
{
    /// <summary>
    /// A response the user can give to an attention incident.
    /// </summary>
    public interface IAttentionResponse
    {
        /// <summary>
        /// Id of the response.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Name of the response as it appears in the user interface.
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// True if this is the default response.
        /// </summary>
        bool IsDefault { get; }
    }
}
