namespace callback.ShellBoost.Core.Client
{
    [global::System.Flags]
    public enum ProxyOptions
    {
        None = 0,
    }
}
