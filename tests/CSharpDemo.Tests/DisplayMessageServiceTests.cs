using CSharpDemo.Service;
using Xunit;

namespace CSharpDemo.Tests
{
    public class DisplayMessageServiceTests
    {
        // Hosting the service needs ServiceBehavior.EnsureOrderedDispatch, which Mono's WCF lacks,
        // so the operations are called on the service object.
        [Fact]
        public void MessagesSentToTheServiceReachTheViewer()
        {
            DisplayMessage received = null;
            var service = DisplayMessageService.CreateAsync(m => received = m).Result;

            Assert.True(service.Ping());
            service.SendDisplayMessageToViewer(new DisplayMessage { Path = "/tmp/a.txt", ProcessId = 42 });

            Assert.Equal("/tmp/a.txt", received.Path);
            Assert.Equal(42u, received.ProcessId);
        }
    }
}
