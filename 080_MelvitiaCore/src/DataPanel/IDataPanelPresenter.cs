using Autodesk.Common.IO;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Melvitia.Core.DataPanel
{
    /// <summary>
    /// Presents the local data panel
    /// </summary>
    public interface IDataPanelPresenter
    {
        /// <summary>
        /// Show the local data panel
        /// </summary>
        /// <param name="preselectedFiles">Instructs the dialog to preselect these files by name if they exist in the rows.</param>
        Task ShowAsync(IReadOnlyList<FileSystemPath> preselectedFiles = null);
    }
}
