/*
 * Gathers eleven startup-time services as constructor parameters and keeps none of them:
 * analytics, troubleshooting logging, scan restarting, buffer-overflow recovery, permission
 * handling, activity logging and subscription-list export. Its value lies in being constructed.
 * Resolving it through constructor injection makes the container build these objects, so any that
 * hook events in their own constructors, such as BufferOverflowRecoveryHandler, become active
 * then.
 */
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core.ActivityLogger;
using Melvitia.Core.JobProcessor;
using Melvitia.Core.Permissions;
using Melvitia.Core.SubscriptionManager;
using Melvitia.Core.Troubleshooting.CloudUpdates.Reporting;
using Melvitia.Core.Troubleshooting.LocalScan.Reporting;
using Autodesk.Extensions;

namespace Melvitia.Core
{
    internal sealed class CreateOnStartupDependencies : ICreateOnStartupDependencies
    {
        /// <summary>
        /// The services are only checked, in parameter order, and nothing is stored, so a new
        /// startup service is added by appending a parameter.
        /// </summary>
        public CreateOnStartupDependencies(JobProcessorAnalytics jobProcessorAnalytics,
                ScanTroubleshootingEventLogging scanTroubleshootingEventLogging,
                ScanTroubleshootingAnalyticsReporter scanTroubleshootingAnalytics,
                CloudUpdatesTroubleshootingEventLogging cloudUpdatesTroubleshootingEventLogging,
                CloudUpdatesTroubleshootingAnalyticsReporter cloudUpdatesTroubleshootingAnalyticsReporter,
                WorkspaceActivityScanRestarter workspaceActivityScanRestarter,
                BufferOverflowRecoveryHandler bufferOverflowRecoveryHandler,
                RemoteSyncPermissionsHandler remoteSyncPermissionsHandler,
                RemoteSyncActivityLogger remoteSyncActivityLogger,
                LocalAppDataProjectSubscriptionListExporter projectSubscriptionListExporter,
                LocalSyncActivityLogger  localSyncActivityLogger)
        {
            Check.IsNotNull(jobProcessorAnalytics, nameof(jobProcessorAnalytics));
            Check.IsNotNull(scanTroubleshootingEventLogging, nameof(scanTroubleshootingEventLogging));
            Check.IsNotNull(scanTroubleshootingAnalytics, nameof(scanTroubleshootingAnalytics));
            Check.IsNotNull(cloudUpdatesTroubleshootingEventLogging, nameof(cloudUpdatesTroubleshootingEventLogging));
            Check.IsNotNull(cloudUpdatesTroubleshootingAnalyticsReporter, nameof(cloudUpdatesTroubleshootingAnalyticsReporter));
            Check.IsNotNull(workspaceActivityScanRestarter, nameof(workspaceActivityScanRestarter));
            Check.IsNotNull(bufferOverflowRecoveryHandler, nameof(bufferOverflowRecoveryHandler));
            Check.IsNotNull(remoteSyncPermissionsHandler, nameof(remoteSyncPermissionsHandler));
            Check.IsNotNull(remoteSyncActivityLogger, nameof(remoteSyncActivityLogger));
            Check.IsNotNull(projectSubscriptionListExporter, nameof(projectSubscriptionListExporter));
        }
    }
}
