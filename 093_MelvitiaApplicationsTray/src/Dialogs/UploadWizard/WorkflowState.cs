/*
 * Loading phases of a workflow: not started, in progress, finished.
 */
namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    public enum WorkflowState
    {
        Initial,
        Loading,
        Loaded
    }
}
