namespace Melvitia.FileSystem.Common.Contracts.Currency
{
    /// <summary>The outcome of translating (deriving a viewable of) one item.</summary>
    public enum TranslateItemResult
    {
        Unknown,
        Success,
        Completed,
        Warning,
        TranslationRequired,
        Ignored,
        Unsupported,
        Failed,
        Error,
    }
}
