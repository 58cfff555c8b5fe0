using JALVIREX.Core.Extensions.CurrencyConverters;

namespace JALVIREX.Core.Extensions.Services
{
    /// <summary>What every service front of the core shares: cancelling a running operation by its token.</summary>
    public class ServiceBase
    {
        public static Service.Contracts.OperationCancellationResult CancelOperation(Service.Contracts.OperationCancellationToken token)
        {
            var converter = new OperationCurrencyConverter();
            return converter.ToOperationCancellationResult(CancellableServiceManager.CancelExecution(converter.ToOperationCancellationToken(token)));
        }
    }
}
