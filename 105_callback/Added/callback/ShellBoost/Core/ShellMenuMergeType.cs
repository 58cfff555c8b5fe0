namespace callback.ShellBoost.Core
{
    public enum ShellMenuMergeType
    {
        Menu = 0,
        ContextMenu = 1,
        ContextMenuTop = 2,
        ContextMenuBottom = 3,
        InformationBar = 4,
    }
}
