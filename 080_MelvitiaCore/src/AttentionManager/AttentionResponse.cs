using Autodesk.Extensions;

namespace Melvitia.Core.AttentionManager
{
    /// <summary>
    /// Concrete implementation of Attention Response
    /// </summary>
    public class AttentionResponse : IAttentionResponse
    {
        /// <summary>
        /// Creates an instance of the AttentionResponse class
        /// </summary>
        /// <param name="id">Id of the response</param>
        /// <param name="displayName">Text presented to the user</param>
        /// <param name="isDefault">Denotes whether this response is the ESC/default button for the incident</param>
        public AttentionResponse(string id, string displayName, bool isDefault)
        {
            Check.IsNotNull(id, nameof(id));
            Check.IsNotNull(displayName, nameof(displayName));
            // isDefault is a bool and can never be null, so this check always passes.
            Check.IsNotNull(isDefault, nameof(isDefault));

            Id = id;
            DisplayName = displayName;
            IsDefault = isDefault;
        }

        /// <summary>
        /// <inheritdoc cref="IAttentionResponse.Id"/>
        /// </summary>
        public string Id { get; }

        /// <summary>
        /// <inheritdoc cref="IAttentionResponse.DisplayName"/>
        /// </summary>
        public string DisplayName { get; }

        /// <summary>
        /// <inheritdoc cref="IAttentionResponse.IsDefault"/>
        /// </summary>
        public bool IsDefault { get; }
    }
}
