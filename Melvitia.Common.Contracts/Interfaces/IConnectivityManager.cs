using Melvitia.Common.Contracts.Currency;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IConnectivityManager
{
    ConnectivityState QueryConnectivity();
}
