using System.Linq;
using System.Windows.Forms;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.Shell.Interfaces;

namespace Melvitia.ShellBoost
{
    /// <summary>Data objects for the host's drag-drop start that name the effects allowed.</summary>
    internal static class DragEffects
    {
        /// <summary>A new data object with no paths that allows every drop effect.</summary>
        public static IShellDataObject All => new ShellDataObjectClipboard(Enumerable.Empty<FileSystemPath>(), DragDropEffects.All);
    }
}
