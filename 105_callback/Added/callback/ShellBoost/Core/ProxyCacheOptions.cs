namespace callback.ShellBoost.Core
{
    [global::System.Flags]
    public enum ProxyCacheOptions
    {
        None = 0,
    }
}
