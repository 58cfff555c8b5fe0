namespace JALVIREX.Core.Extensions.Currency
{
    /// <summary>Outcome of a cancellable operation inside the core extensions.</summary>
    public enum StatusCode
    {
        Ok,
        Failed,
        Cancelled,
        InvalidToken
    }
}
