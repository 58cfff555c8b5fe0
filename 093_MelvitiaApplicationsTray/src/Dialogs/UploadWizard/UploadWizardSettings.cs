/*
 * Exposes the wizard's setting for including subfolders when missing references are auto-resolved,
 * reading and writing it straight through to the user settings with no copy kept.
 */
using Melvitia.Core;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    internal sealed class UploadWizardSettings : IUploadWizardSettings
    {
        private readonly IUserSettings _userSettings;

        public UploadWizardSettings(IUserSettings userSettings)
        {
            _userSettings = userSettings;
        }

        public bool IncludeSubFoldersWhenAutoResolvingMissingReferences
        {
            get => _userSettings.IncludeSubFoldersWhenAutoResolvingMissingReferences;
            set => _userSettings.IncludeSubFoldersWhenAutoResolvingMissingReferences = value;
        }
    }
}
