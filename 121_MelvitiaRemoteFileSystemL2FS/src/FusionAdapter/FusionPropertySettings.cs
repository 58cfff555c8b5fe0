using System;
using System.Collections.Generic;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.FileSystem.Virtual;

namespace Melvitia.RemoteFileSystem.L2FS.FusionAdapter
{
    /// <summary>
    /// The drive additional property settings for Fusion: the Fusion drive offers no additional
    /// properties, so every list is empty.
    /// </summary>
    public sealed class FusionPropertySettings : IDriveAdditionalPropertySettings
    {
        /// <inheritdoc />
        public IEnumerable<PropertyDefinition> AvailablePropertyDefinitions { get; } = Array.Empty<PropertyDefinition>();

        /// <inheritdoc />
        public IEnumerable<string> DefaultApiPropertyDefinitions { get; } = Array.Empty<string>();

        /// <inheritdoc />
        public IEnumerable<string> DefaultNsePropertyDefinitions { get; } = Array.Empty<string>();
    }
}
