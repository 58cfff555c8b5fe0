using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts;
using System;

#nullable disable

namespace JALVIREX.Providers
{
    /// <summary>
    /// Object that contains configurations for provider configuration information: properties, thumbnails, and services that the provider supports
    /// </summary>
    internal sealed record ProviderConfiguration(
        IProviderConfig Provider, 
        IFileReferenceServiceConfiguration FileReferenceServiceConfiguration = null,
        IFilePropertyServiceConfiguration FilePropertyServiceConfiguration = null
        ) : IProviderConfiguration
    {
        /// <summary>
        /// Provider is required, while the two service configurations may be null when the provider
        /// does not offer that service.
        /// </summary>
        public IProviderConfig Provider { get; } = Provider ?? throw new ArgumentNullException(nameof(Provider));
    }
}
