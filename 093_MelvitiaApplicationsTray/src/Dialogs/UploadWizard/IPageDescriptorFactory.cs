/*
 * Returns the array of page descriptors that make up a wizard.
 */
namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    interface IPageDescriptorFactory
    {
        IPageDescriptor[] CreatePageDescriptors();
    }
}
