using System.Collections.Generic;
using System.Linq;
using JALVIREX.Core.Extensions.Currency;

namespace JALVIREX.Core.Extensions.CurrencyConverters
{
    /// <summary>Converts the cancellation types between the service contracts and the core extensions.</summary>
    public class OperationCurrencyConverter
    {
        public Service.Contracts.CancellationStatus ToCancellationStatus(CancellationStatus status)
        {
            return new Service.Contracts.CancellationStatus
            {
                Code = ToStatusCode(status.Code),
                Message = status.Message
            };
        }

        public OperationCancellationToken ToOperationCancellationToken(Service.Contracts.OperationCancellationToken token)
        {
            return token == null ? null : new OperationCancellationToken(token.Id);
        }

        public Service.Contracts.OperationCancellationResult ToOperationCancellationResult(OperationCancellationResult result)
        {
            return new Service.Contracts.OperationCancellationResult
            {
                Status = result.Status == StatusCode.Ok ? Service.Contracts.CancellationStatusEnum.Success
                    : result.Status == StatusCode.InvalidToken ? Service.Contracts.CancellationStatusEnum.InvalidToken
                    : Service.Contracts.CancellationStatusEnum.Failed,
                Message = result.Message
            };
        }

        /// <summary>Result properties a provider returned, as the service sends them.</summary>
        public static Service.Contracts.ProviderPropertyResult[] ToProviderPropertyResults(IEnumerable<OperationProperties.ProviderPropertyResult> results)
        {
            return results?.Select(r => new Service.Contracts.ProviderPropertyResult
            {
                Name = r.Name,
                Value = r.Value,
                IsGlobal = r.IsGlobal,
                Status = r.Status,
                StatusMessage = r.StatusMessage
            }).ToArray();
        }

        private static Service.Contracts.StatusCode ToStatusCode(StatusCode code)
        {
            switch (code)
            {
                case StatusCode.Ok:
                    return Service.Contracts.StatusCode.Ok;
                case StatusCode.Cancelled:
                    return Service.Contracts.StatusCode.Cancelled;
                case StatusCode.InvalidToken:
                    return Service.Contracts.StatusCode.InvalidToken;
                default:
                    return Service.Contracts.StatusCode.Failed;
            }
        }
    }
}
