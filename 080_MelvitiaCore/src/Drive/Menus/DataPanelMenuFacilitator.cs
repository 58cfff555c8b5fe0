/*
 * Offers a data panel entry for a single selected item that is not an existing folder and, when
 * the entry is chosen, hands the selection to the data panel presenter.
 */
namespace Melvitia.Core.Drive.Menus
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using Autodesk.Common.IO;
    using Melvitia.Common.Contracts.FileSystem.Virtual;
    using Melvitia.Core.DataPanel;
    using Melvitia.Core.Properties;
    using Directory = System.IO.Directory;

    internal sealed class DataPanelMenuFacilitator : IPartialMenuFacilitator
    {
        private readonly IDataPanelPresenter _dataPanelPresenter;

        public DataPanelMenuFacilitator(IDataPanelPresenter dataPanelPresenter)
        {
            this._dataPanelPresenter = dataPanelPresenter;
        }

        public MenuFacilitatorId Id => MenuFacilitatorId.DataPanel;

        public IEnumerable<IMenuOption> GetMenus(IEnumerable<FileSystemPath> selection)
        {
            if (selection.Count() != 1)
            {
                return Array.Empty<IMenuOption>();
            }

            // Only existing directories are excluded, so a path that does not exist on disk still
            // gets the option.
            if (Directory.Exists(selection.First().Value))
            {
                return Array.Empty<IMenuOption>();
            }
            
            return new[] { new MenuOption(Resources.CmdDataPanel, "DataPanel", false) };
        }

        public async Task<bool> TryExecuteCommandAsync(string menuOptionId, IEnumerable<FileSystemPath> selection, System.Threading.CancellationToken ct)
        {
            // Other ids return false so the caller can try another facilitator. The selection is
            // not checked again before it is passed to the presenter.
            if (!menuOptionId.Equals("DataPanel", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            await this._dataPanelPresenter.ShowAsync(selection.ToList());

            return true;
        }
    }
}
