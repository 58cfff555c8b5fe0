namespace callback.ShellBoost.Core
{
    public enum ManageColumnsEventType
    {
        Unknown = 0,
        ColumnsChanged = 1,
    }
}
