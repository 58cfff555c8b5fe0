namespace JALVIREX.Testing.TestPlugins.Core.Currency
{
    /// <summary>
    /// The outcome of loading a file into a plugin.
    /// </summary>
    public enum ResultStatus
    {
        Unknown,
        Successful,
        Failed
    }
}
