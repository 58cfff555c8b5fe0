namespace callback.ShellBoost.Core.Utilities
{
    public enum IconMode
    {
        Default = 0,
    }
}
