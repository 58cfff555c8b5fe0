/*
 * Translates the utilities connectivity state into the add-in host view's connectivity state,
 * collapsing it to two outcomes.
 */
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.Common.Utilities.Net;
using ConnectivityState = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ConnectivityState;

namespace Melvitia.Server.Core.Extensions
{
    internal static class ConnectivityStateExtensions
    {
        public static ConnectivityState ToHostViewsConnectivityState(this Melvitia.Common.Utilities.Net.ConnectivityState connectivityState)
        {
            // Only Connected becomes Online; every other source value maps to Offline.
            if (connectivityState == Common.Utilities.Net.ConnectivityState.Connected)
                return AddInFramework.DataSourceProviders.HostViews.V1500.ConnectivityState.Online;
            else
                return AddInFramework.DataSourceProviders.HostViews.V1500.ConnectivityState.Offline;
        }
    }
}
