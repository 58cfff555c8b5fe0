namespace JALVIREX.Testing.TestPlugins.Core.Data
{
    /// <summary>
    /// Where a row's edit stands: as read, edited and not saved, saved by a provider, left
    /// unchanged by the providers, or refused by one.
    /// </summary>
    public enum StatusEnum
    {
        None,
        Edited,
        Updated,
        Unchanged,
        Failed
    }
}
