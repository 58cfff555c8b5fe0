namespace callback.ShellBoost.Core
{
    public enum ShellOperation
    {
        None = 0,
        RenameItem = 1,
        MoveItem = 2,
        RemoveItem = 3,
        RecycleItem = 4,
        SetNameOf = 5,
        SetProperties = 6,
    }
}
