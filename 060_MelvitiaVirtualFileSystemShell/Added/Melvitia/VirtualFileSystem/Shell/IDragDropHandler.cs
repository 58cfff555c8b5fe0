namespace Melvitia.VirtualFileSystem.Shell
{
    /// <summary>Handles a drag-drop onto a folder of the drive.</summary>
    internal interface IDragDropHandler
    {
        void OnDragDropTarget(IDragDropEventArgs e, string? destinationFolderPath);
    }
}
