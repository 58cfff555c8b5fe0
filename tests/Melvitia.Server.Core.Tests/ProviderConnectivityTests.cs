using Melvitia.Applications.Tray.Tests;
using Melvitia.Server.Core.Extensions;
using Melvitia.Server.Core.Providers;
using Xunit;
using HostViews = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using UtilitiesNet = Melvitia.Common.Utilities.Net;

namespace Melvitia.Server.Core.Tests
{
    /// <summary>What a data source provider is told at its initialization, from the connectivity manager's state.</summary>
    public class ProviderConnectivityTests
    {
        [Fact]
        public void A_provider_built_while_the_connectivity_manager_is_online_starts_online()
        {
            // The state the manager's transition to online stores in the user settings.
            var settings = AnsweringStandIn.Create<Melvitia.Core.IUserSettings>(("get_ConnectivityState", _ => UtilitiesNet.ConnectivityState.Online));
            var manager = new ConnectivityManager(settings, new CreatableDriveNotifier(), null);

            // As CoreProvider.InitializeMainProvider and DataSourceHost build the provider's initialization information.
            Assert.Equal(HostViews.ConnectivityState.Online, manager.ConnectivityState.ToHostViewsConnectivityState());
        }
    }
}
