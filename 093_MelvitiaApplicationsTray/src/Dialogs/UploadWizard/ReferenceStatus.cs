/*
 * Reference states: none, missing, or missing but resolved to a target with no cycle, with a
 * cycle, or to itself.
 */
namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    public enum ReferenceStatus
    {
        None = 0,
        IsFileMissing = 1,
        IsMissingResolvedWithoutCircularReference = 2,
        IsMissingResolvedToCircularReference = 3,
        IsMissingResolvedToSelfReference = 4,
    }

}
