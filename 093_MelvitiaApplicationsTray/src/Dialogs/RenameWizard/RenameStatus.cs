/*
 * Outcome of a rename; None is zero, so it is the default value, with Success and Failed alongside
 * it.
 */
namespace Melvitia.Applications.Tray.Dialogs.RenameWizard
{
    public enum RenameStatus
    {
        None,
        Success,
        Failed,
    }
}
