/*
 * Picks the drop effect while items are dragged over a folder. On drop, it hands the dragged file
 * system paths to IShellFileOperations as a copy or a move into the destination folder. The same
 * key-state rule picks the effect during DragOver and DragScroll and the operation on DragDrop.
 */
#nullable enable
namespace Melvitia.VirtualFileSystem.Shell
{
    using System;
    using System.Windows.Forms;

    using callback.ShellBoost.Core;

    using Autodesk.Extensions;

    internal sealed class DragDropHandler : IDragDropHandler
    {
        private readonly IShellFileOperations _fileOperations;

        public DragDropHandler(IShellFileOperations fileOperations)
        {
            Check.IsNotNull(fileOperations, nameof(fileOperations));
            _fileOperations = fileOperations;
        }

        public void OnDragDropTarget(IDragDropEventArgs e, string? destinationFolderPath)
        {
            // Enter and leave events return without touching Effect; only over, scroll and drop
            // events do any work.
            if (e.Type == DragDropTargetEventType.DragEnter || e.Type == DragDropTargetEventType.DragLeave)
            {
                return;
            }

            if (e.Type == DragDropTargetEventType.DragDrop)
            {
                HandleDragDrop(e, destinationFolderPath!, e.KeyState, e.AllowedEffect);
            }
            else if (e.Type == DragDropTargetEventType.DragOver || e.Type == DragDropTargetEventType.DragScroll)
            {
                e.Effect = HandleDragOver(e.KeyState);
            }
        }

        private static DragDropEffects HandleDragOver(int keyState)
        {
            return GetKeyStateEffect(keyState);
        }

        /// <summary>
        /// Bit 8 of the key state is read as the Ctrl flag, per the comment below; e.g. a keyState
        /// of 8 or 9 gives Copy, and 0 or 1 gives Move.
        /// </summary>
        private static DragDropEffects GetKeyStateEffect(int keyState)
        {
            // check if ctrl key is being held
            if ((keyState & 8) != 0)
            {
                // ctrl: copies items
                return DragDropEffects.Copy;
            }

            // no modifiers: moves items
            return DragDropEffects.Move;
        }

        private void HandleDragDrop(IDragDropEventArgs e, string destinationFolderPath, int keyState, DragDropEffects allowedEffect)
        {
            // Drops that carry no shell id list are ignored, so nothing is copied or moved.
            if (!e.HasShellIdList())
            {
                return;
            }

            var keyStateEffect = GetKeyStateEffect(keyState);
            // Copy wins if Ctrl is held or if the source allows only Copy; a source allowing
            // Copy|Move with no Ctrl held yields a move.
            var copy = keyStateEffect == DragDropEffects.Copy || allowedEffect == DragDropEffects.Copy;

            var files = e.GetFileSystemPaths();
            if (copy)
            {
                _fileOperations.TryCopyItems(files!, destinationFolderPath);
            }
            else
            {
                _fileOperations.TryMoveItems(files!, destinationFolderPath);
            }
        }
    }
}
