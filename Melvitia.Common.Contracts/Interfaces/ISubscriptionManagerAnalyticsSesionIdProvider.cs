using System.Globalization;

namespace Melvitia.Common.Contracts.Interfaces;

public interface ISubscriptionManagerAnalyticsSesionIdProvider
{
    string SessionId { get; }
}
