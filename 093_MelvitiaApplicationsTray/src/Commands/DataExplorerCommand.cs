/*
 * Opens the data panel through its presenter. The menu shows the localized panel title, while the
 * toolbar shows a separate display name with the Properties icon.
 */
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Core.DataPanel;
using System.Threading.Tasks;

namespace Melvitia.Applications.Tray.Commands
{
    /// <summary>
    /// Represents the command that can be issued to launch the data panel window.
    /// </summary>
    sealed class DataExplorerCommand : RenderedAsyncCommand
    {
        private readonly IDataPanelPresenter _dataPanelPresenter;
        private const string IconSrc = "pack://application:,,,/Resources/Properties.png";

        public DataExplorerCommand(IDataPanelPresenter dataPanelPresenter)
            : base(CommandId.DataPanel, Properties.Resources.DataPanelCommandTitle, iconSource: IconSrc, toolbarDisplayName: Properties.Resources.DataPanelToolbarCommandTitle)
        {
            _dataPanelPresenter = dataPanelPresenter;
        }
        public override Task ExecuteAsync(object parameter)
        {
            // Passes null to ShowAsync and returns its task without awaiting, so completion and
            // faults surface to whoever awaits ExecuteAsync.
            return this._dataPanelPresenter.ShowAsync(null);
        }
    }
}
