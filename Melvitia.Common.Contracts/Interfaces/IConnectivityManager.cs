using Melvitia.Common.Utilities.Net;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IConnectivityManager
{
    ConnectivityState QueryConnectivity();
}
