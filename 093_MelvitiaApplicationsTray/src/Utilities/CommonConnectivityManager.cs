/*
 * Maps the injected services object's online check onto a two-value connectivity state: Online
 * when it reports online, Offline otherwise.
 */
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Utilities.Net;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Server.Core.Service;

namespace Melvitia.Applications.Tray.Utilities
{
    internal class CommonConnectivityManager : IConnectivityManager
    {
        private readonly IMelvitiaServices _melvitiaServices;

        public CommonConnectivityManager(IMelvitiaServices
            melvitiaServices)
        {
            Check.IsNotNull(melvitiaServices, nameof(melvitiaServices));
            _melvitiaServices = melvitiaServices;
        }

        public ConnectivityState QueryConnectivity()
        {
            // Nothing is cached, so each call asks the services object again, and any false result
            // gives Offline.
            if (!_melvitiaServices.IsOnline())
            {
                return ConnectivityState.Offline;
            }

            return ConnectivityState.Online;
        }
    }
}
