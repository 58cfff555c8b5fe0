using System;
using System.Collections.Generic;
using Autodesk.Common.Logging;
using Melvitia.Applications.Tray.SingleSignOn;
using Melvitia.Applications.Tray.Utilities;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core;
using Melvitia.Core.Migrations.CWMigration;
using Melvitia.Core.SubscriptionManager;
using Melvitia.Core.Utils;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.Server.Core.Service;
using Xunit;

namespace Melvitia.Applications.Tray.Tests;

/// <summary>The subscription modifier asks the tray's sync status whether subscriptions may change.</summary>
public sealed class SubscriptionSyncStatusTests
{
    private sealed class Connectivity : IConnectivityReporter
    {
        public bool Online { get; set; } = true;

        public event EventHandler<ConnectivityStateChangedEventArgs> ConnectivityStateChanged { add { } remove { } }

        public bool IsOnline() => Online;
    }

    [Fact]
    public void A_subscription_is_allowed_while_sync_is_on_and_refused_offline_or_mid_migration_with_its_reason()
    {
        var connectivity = new Connectivity();
        var migrated = true;
        using var status = new SyncStatusEnabled(connectivity, AnsweringStandIn.Create<ICWMigrationReporter>((nameof(ICWMigrationReporter.IsMigrationFinished), _ => migrated)),
            AnsweringStandIn.Create<IFeatureFlags>(("get_EnableProjectSelectionWithSearch", _ => true)), AnsweringStandIn.Create<ILoginManager>((nameof(ILoginManager.IsAuthenticated), _ => true)));
        var factory = new SubscriptionFactory();
        var modifier = new SubscriptionModifier(AnsweringStandIn.Create<ISubscriptionManagerLockedStorage>(), factory, new SubscriptionEqualityComparer(),
            AnsweringStandIn.Create<IValidatedFeatureFlags>(("get_ProjectSubscriptionLimit", _ => 10)), status, AnsweringStandIn.Create<IModalActivityReader>(), NoOpLogger.Instance);
        var stored = new List<ISubscription>();
        var storage = AnsweringStandIn.Create<ISubscriptionManagerStorage>(
            (nameof(ISubscriptionManagerStorage.GetAll), _ => stored.AsReadOnly()), (nameof(ISubscriptionManagerStorage.AddOrUpdate), a => { stored.Add((ISubscription)a[0]); return true; }));
        var hub = new SubscriptionFolder("acc", new FileSystemId("hub-1", "h"), new FileSystemName("Hub"), "Hub", false);
        var project = factory.CreateInitialSubscription("acc", new ISubscriptionFolder[] { hub, new SubscriptionFolder("acc", new FileSystemId("project-1", "p"), new FileSystemName("Tower"), "Tower", true, hub.Id) });
        var none = Array.Empty<SubscriptionUniqueId>();

        Assert.Equal(SubscriptionState.SubscribePending, Assert.Single(modifier.ModifySubscriptions(storage, new[] { project }, none)).State);

        connectivity.Online = false;
        Assert.Equal(ModifySubscriptionsFailedException.Reason.OfflineMode,
            Assert.Throws<ModifySubscriptionsFailedException>(() => modifier.ModifySubscriptions(storage, new[] { project }, none)).FailureReason);
        connectivity.Online = true;
        migrated = false;
        Assert.Equal(ModifySubscriptionsFailedException.Reason.MigrationInProgress,
            Assert.Throws<ModifySubscriptionsFailedException>(() => modifier.ModifySubscriptions(storage, new[] { project }, none)).FailureReason);
    }
}
