using System.Collections.Generic;
using System.Windows.Forms;
using callback.ShellBoost.Core;

namespace Melvitia.VirtualFileSystem.Shell
{
    /// <summary>One step of a drag-drop onto a folder: what is dragged and which effect applies.</summary>
    internal interface IDragDropEventArgs
    {
        DragDropTargetEventType Type { get; }

        DragDropEffects AllowedEffect { get; }

        DragDropEffects Effect { get; set; }

        int KeyState { get; }

        IEnumerable<string?> GetFileSystemPaths();

        bool HasShellIdList();
    }
}
