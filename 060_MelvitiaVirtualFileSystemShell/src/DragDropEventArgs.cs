/*
 * Wraps a ShellBoost drag-and-drop target event behind IDragDropEventArgs. Type, effects and key
 * state pass straight through, and setting Effect writes back to the wrapped event.
 */
namespace Melvitia.VirtualFileSystem.Shell
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    using Autodesk.Extensions;

    using callback.ShellBoost.Core;

    internal sealed class DragDropEventArgs : IDragDropEventArgs
    {
        private readonly DragDropTargetEventArgs _e;

        public DragDropEventArgs(DragDropTargetEventArgs e)
        {
            Check.IsNotNull(e, nameof(e));
            _e = e;
        }

        public DragDropTargetEventType Type => _e.Type;

        public DragDropEffects AllowedEffect => _e.AllowedEffect;

        public DragDropEffects Effect
        {
            get => _e.Effect;
            set => _e.Effect = value;
        }

        public int KeyState => _e.KeyState;

        public IEnumerable<string?> GetFileSystemPaths()
        {
            // This is a deferred query, so each id list is mapped to its file system path only
            // when the caller enumerates it, and an entry may be null.
            var files = _e.DataObject.ItemsIdLists.Select(idList => idList.GetFileSystemPath());

            return files;
        }

        /// <summary>
        /// Tests whether the dragged data object carries a "Shell IDList Array" entry.
        /// </summary>
        public bool HasShellIdList() => _e.DataObject["Shell IDList Array"] != null;
    }
}
