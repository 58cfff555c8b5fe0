namespace callback.ShellBoost.Core
{
    [global::System.Flags]
    public enum RefreshViewsOptions
    {
        None = 0,
    }
}
