using System.Linq;
using Google.Protobuf;
using DesktopConnector.Automation.Sdk.Proxies;
using Xunit;

namespace DesktopConnector.Automation.Sdk.Proxies.Tests
{
    public class AutomationMessagesTests
    {
        [Fact]
        public void Project_subscriptions_survive_the_wire_in_order()
        {
            var request = new SubscribeCWProjectsRequest();
            request.ProjectIdsToSubscribe.Add(new[] { "b.p1", "b.p2" });
            request.ProjectIdsToUnsubscribe.Add("b.p0");

            var read = SubscribeCWProjectsRequest.Parser.ParseFrom(request.ToByteArray());

            Assert.Equal(new[] { "b.p1", "b.p2" }, read.ProjectIdsToSubscribe.ToArray());
            Assert.Equal(new[] { "b.p0" }, read.ProjectIdsToUnsubscribe.ToArray());
            Assert.Equal(request, read);
        }

        [Fact]
        public void A_scan_that_is_not_needed_is_sent_as_an_empty_message()
        {
            Assert.Empty(new IsScanNeededResponse { IsScanNeeded = false }.ToByteArray());

            var read = IsScanNeededResponse.Parser.ParseFrom(new IsScanNeededResponse { IsScanNeeded = true }.ToByteArray());

            Assert.True(read.IsScanNeeded);
            Assert.Equal("{ \"isScanNeeded\": true }", JsonFormatter.Default.Format(read));
        }

        [Fact]
        public void The_schema_binds_the_service_to_the_messages_of_both_assemblies()
        {
            var service = AutomationServiceReflection.Descriptor.Services.Single();
            var subscribe = service.FindMethodByName("SubscribeCWProjects");
            var scan = service.FindMethodByName("ScanForLocalChanges");

            Assert.Equal(33, service.Methods.Count);
            Assert.Equal(typeof(SubscribeCWProjectsRequest), subscribe.InputType.ClrType);
            Assert.Equal(typeof(ScanForLocalChangesRequest), scan.InputType.ClrType);
            Assert.Same(service, AutomationService.Descriptor);
        }
    }
}
