namespace JALVIREX.Core.Extensions.Currency
{
    /// <summary>The answer to a request to cancel an operation.</summary>
    public class OperationCancellationResult
    {
        public OperationCancellationResult(StatusCode status, string message)
        {
            Status = status;
            Message = message;
        }

        public StatusCode Status { get; }

        public string Message { get; }
    }
}
