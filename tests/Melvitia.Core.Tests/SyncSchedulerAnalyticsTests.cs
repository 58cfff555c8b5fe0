using System.Linq;
using Autodesk.Common.Logging;
using Melvitia.Applications.Tray.Tests;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core.SubscriptionManager;
using Melvitia.FileSystem.Common.Contracts;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Melvitia.Core.Tests
{
    /// <summary>The sync scheduler as the core's registration builds it, with its analytics recorder.</summary>
    public sealed class SyncSchedulerAnalyticsTests
    {
        [Fact]
        public void A_sync_loops_first_schedule_records_the_project_sync_frequency()
        {
            var analytics = System.Reflection.DispatchProxy.Create<IAnalytics, ScanTroubleshootingAnalyticsReporterTests.Recorder>();
            var services = new ServiceCollection();
            services.AddCore();
            services.AddSingleton<ILogger>(NoOpLogger.Instance);
            services.AddSingleton(analytics);
            services.AddSingleton(AnsweringStandIn.Create<IFeatureFlags>());
            services.AddSingleton(AnsweringStandIn.Create<IFeatureFlagToAnalyticsConverter>());
            services.AddSingleton(AnsweringStandIn.Create<IIdleProvider>());
            services.AddSingleton(AnsweringStandIn.Create<IValidatedFeatureFlags>());
            services.AddSingleton(AnsweringStandIn.Create<ISubscriptionManagerStorage>());
            services.AddSingleton(AnsweringStandIn.Create<ISubscriptionManagerCWLockedStorage>());

            var scheduler = services.BuildServiceProvider().GetRequiredService<ISyncScheduler>();
            scheduler.CreateSyncSchedule("acc", new FileSystemId("project-1", "p"));

            var recorded = ((ScanTroubleshootingAnalyticsReporterTests.Recorder)(object)analytics).Events.Single();
            Assert.Equal("ProjectSyncFrequency", recorded.Action);
            Assert.Equal(0, recorded.CustomMetrics[AnalyticsCustomMetrics.NumberOfNonPriority]);
        }
    }
}
