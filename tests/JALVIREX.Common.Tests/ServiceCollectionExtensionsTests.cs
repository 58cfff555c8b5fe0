using JALVIREX.Common.Utils;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace JALVIREX.Common.Tests
{
    public class ServiceCollectionExtensionsTests
    {
        private interface IEvents { }

        private interface IEventsInvoker { }

        private sealed class Events : IEvents, IEventsInvoker { }

        [Fact]
        public void BothServicesResolveToOneInstance()
        {
            var services = new ServiceCollection();
            services.AddSingleton<IEvents, IEventsInvoker, Events>();

            using (var provider = services.BuildServiceProvider())
            {
                Assert.Same(provider.GetRequiredService<IEvents>(), provider.GetRequiredService<IEventsInvoker>());
            }
        }
    }
}
