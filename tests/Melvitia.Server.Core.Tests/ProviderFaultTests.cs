using System;
using System.ServiceModel;
using Melvitia.Applications.Tray.Tests;
using Melvitia.Server.Core.Exceptions;
using Melvitia.Server.Services.DesktopConnectorService.BackwardCompatibility;
using Xunit;
using v6 = Melvitia.Server.Services.DesktopConnectorService.v6;
using vtip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

namespace Melvitia.Server.Core.Tests
{
    public class ProviderFaultTests
    {
        [Fact]
        public void AnAuthenticationErrorReachesTheClientWithoutItsMessage()
        {
            var tip = AnsweringStandIn.Create<vtip.IDesktopConnectorService>(("Discover", _ => throw new ProviderException(Guid.NewGuid(), "Drive", "token abc123 refused", true, false)));
            var service = new v6.DesktopConnectorService(tip, AnsweringStandIn.Create<IPropertiesBackwardCompatibilityPreV7>());

            var fault = Assert.Throws<FaultException<v6.DataContracts.ProviderFault>>(() => service.Discover());

            Assert.DoesNotContain("abc123", fault.Detail.Details);
        }
    }
}
