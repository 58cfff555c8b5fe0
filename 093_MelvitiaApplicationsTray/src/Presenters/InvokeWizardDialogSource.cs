/*
 * Where the upload wizard was launched from; passed to TrackUploadWithReferenceCommand.
 */
namespace Melvitia.Applications.Tray.Presenters
{
    public enum InvokeWizardDialogSource
    {
        HomeScreenUI,
        DragDrop,
        ContextMenu
    }
}
