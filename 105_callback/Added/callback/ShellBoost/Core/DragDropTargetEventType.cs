namespace callback.ShellBoost.Core
{
    public enum DragDropTargetEventType
    {
        Prepare = 0,
        Begin = 1,
        DragEnter = 2,
        DragOver = 3,
        DragLeave = 4,
        DragDrop = 5,
        DragScroll = 6,
    }
}
