namespace JALVIREX.Core.Extensions.Currency
{
    /// <summary>Status of a cancellable operation with its message.</summary>
    public class CancellationStatus
    {
        public CancellationStatus(string message, StatusCode code)
        {
            Message = message;
            Code = code;
        }

        public static CancellationStatus OperationCompleted => new CancellationStatus(Resource.CancellationStatusMsg_Completed, StatusCode.Ok);

        public static CancellationStatus OperationCancelled => new CancellationStatus(Resource.CancellationStatusMsg_Cancelled, StatusCode.Cancelled);

        public static CancellationStatus CancellationTokenRegistrationFailed => new CancellationStatus(Resource.CancellationStatusMsg_TokenRegistrationFailed, StatusCode.Failed);

        public string Message { get; }

        public StatusCode Code { get; }
    }
}
