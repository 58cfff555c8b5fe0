using System;
using System.Threading.Tasks;
using Autodesk.Common.Exceptions;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Core.Drive.Menus;
using Melvitia.Core.SubscriptionManager.Analytics;
using Microsoft.Extensions.DependencyInjection;
using Melvitia.VirtualFileSystem.Contracts;

namespace Melvitia.Core.Drive
{
    /// <summary>
    /// Resolves analytics listeners inside each mounted drive's scope so that they exist for the
    /// drive's lifetime.
    /// </summary>
    internal class MountedDriveAnalyticsScope : IMountedDriveScope
    {
        public Task ScopeCreatedAsync(IServiceProvider scopedServiceProvider, IMountedDrive drive)
        {
            // MenuFacilitator must be resolved upon creation because it creates
            // menus upon startup, and thus needs to be subscribed to the telemetry
            // listener before that time.
            scopedServiceProvider.GetService<MenuFacilitatorAnalytics>()
                                    .GetNonNullOrThrow(nameof(MenuFacilitatorAnalytics), nameof(ScopeCreatedAsync));
            // Resolving is the point; the instance is discarded because the scoped provider keeps
            // it, and a missing registration throws and fails scope creation.
            scopedServiceProvider.GetService<SubscriptionManagerStartupAnalytics>()
                                    .GetNonNullOrThrow(nameof(SubscriptionManagerStartupAnalytics), nameof(ScopeCreatedAsync));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Shares the highest priority value with the migration scope, so the order between the two
        /// is not fixed by this value.
        /// </summary>
        public int InitializationPriority => int.MaxValue;

        /// <summary>Nothing is held for the drive, so there is nothing to release.</summary>
        public void ScopeDestroyed()
        {
        }
    }
}
