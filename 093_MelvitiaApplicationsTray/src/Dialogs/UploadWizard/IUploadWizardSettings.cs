/*
 * Wizard setting for whether auto-resolving missing references also searches subfolders.
 */
namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    internal interface IUploadWizardSettings
    {
        bool IncludeSubFoldersWhenAutoResolvingMissingReferences { get; set; }
    }
}
