using System.Diagnostics.CodeAnalysis;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Server.Core.Utils;

namespace Melvitia.Applications.Tray.Workflows
{
    /// <summary>
    /// Default <see cref="IProjectSubscriptionImportLauncherSettings"/> implementation derived from the
    /// <see cref="IFeatureFlags"/> kill switch and the <see cref="IAdministratorSettings"/> policy gate.
    /// </summary>
    internal sealed class ProjectSubscriptionImportLauncherSettings : IProjectSubscriptionImportLauncherSettings
    {
        /// <summary>
        /// Both dependencies are only read from the two gate properties.
        /// </summary>
        private readonly IFeatureFlags _featureFlags;
        private readonly IAdministratorSettings _administratorSettings;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectSubscriptionImportLauncherSettings"/> class.
        /// </summary>
        /// <param name="featureFlags">Provides access to feature flags.</param>
        /// <param name="administratorSettings">Provides access to administrator policy settings.</param>
        public ProjectSubscriptionImportLauncherSettings(IFeatureFlags featureFlags, IAdministratorSettings administratorSettings)
        {
            _featureFlags = featureFlags;
            _administratorSettings = administratorSettings;
        }

        /// <inheritdoc/>
        public bool IsAdminImportEnabled => _administratorSettings.EnableProjectSubscriptionImport
            && _featureFlags.EnableProjectImportOnFirstStart;

        /// <inheritdoc/>
        public bool IsResetRecoveryEnabled => _featureFlags.EnableProjectImportOnFirstStart;
    }
}
