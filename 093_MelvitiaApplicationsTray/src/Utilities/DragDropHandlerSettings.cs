/*
 * Exposes drag-and-drop settings. The enabled flag comes from feature flags, and the other values
 * read and write user settings directly.
 */
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core;

namespace Melvitia.Applications.Tray.Utilities
{
    internal sealed class DragDropHandlerSettings : IDragDropHandlerSettings, IReadOnlyDragDropHandlerSettings
    {
        private readonly IFeatureFlags _featureFlags;
        private readonly IUserSettings _userSettings;

        public DragDropHandlerSettings(
            IFeatureFlags featureFlags,
            IUserSettings userSettings)
        {
            _featureFlags = featureFlags;
            _userSettings = userSettings;
        }

        public bool DragDropCommandsEnabled => _featureFlags.DragDropCommandsEnabled;

        /// <summary>
        /// Backed by the user setting AlwaysUploadWithReferences.
        /// </summary>
        public bool AlwaysAskToIncludeReferences
        {
            get => _userSettings.AlwaysUploadWithReferences;
            set
            {
                _userSettings.AlwaysUploadWithReferences = value;
                // Setting this to false also resets the remaining notification count to 0. Setting
                // it to true leaves the count as it was.
                if (!value)
                {
                    AlwaysAskToIncludeReferencesNotificationCountRemaining = 0;
                }
            }
        }

        public ushort AlwaysAskToIncludeReferencesNotificationCountRemaining
        {
            get => _userSettings.AlwaysUploadNotificationCountRemaining;
            set => _userSettings.AlwaysUploadNotificationCountRemaining = value;
        }
    }
}
