/*
 * Records analytics for a rename wizard run from its RenameFilesResult.
 */
namespace Melvitia.Applications.Tray.Dialogs.RenameWizard
{
    public interface INamingStandardValidatorAnalytics
    {
        void TrackRenameWizardFiles(RenameFilesResult renameFilesResult);
    }
}
