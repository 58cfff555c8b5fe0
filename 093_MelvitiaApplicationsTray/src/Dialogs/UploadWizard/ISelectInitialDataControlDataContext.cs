/*
 * Data context for the control that picks the wizard's initial data, either through a browse
 * command or by dropping items, plus the drag-drop image and allow-drop flag.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Melvitia.Wpf.Commands;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    internal interface ISelectInitialDataControlDataContext : ISelectControlDataContextBase
    {
        NonConcurrentAsyncCommand BrowseForLocalDataCommand { get; }
        Task OnDropLocalDataAsync(IDataObject dataobject);

        ImageSource DragDropImage { get; }
        bool AllowDrop { get; } 
    }
}
