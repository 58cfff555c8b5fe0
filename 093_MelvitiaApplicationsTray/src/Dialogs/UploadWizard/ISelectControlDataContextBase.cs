/*
 * Base for select-page data contexts: a command to browse for the cloud destination and the chosen
 * folder path, with property change notification.
 */
using System.ComponentModel;
using System.Windows.Input;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    interface ISelectControlDataContextBase : INotifyPropertyChanged
    {
        ICommand BrowseForCloudDestinationCommand { get; }
        string CloudDestinationFolderPath { get; }
    }
}
