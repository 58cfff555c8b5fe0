using System;
using System.IO;
using System.Linq;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Melvitia.Common.Utilities.IO;
using Melvitia.Core.SubscriptionManager;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.LiteDatabase;
using Melvitia.Common.Contracts.FileSystem.Common;
using Xunit;

namespace Melvitia.Core.Tests
{
    public sealed class SubscriptionStorageTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "core-subscriptions-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (System.IO.Directory.Exists(_folder))
            {
                System.IO.Directory.Delete(_folder, true);
            }
        }

        private SubscriptionManagerStorage NewStorage(SubscriptionFactory factory)
        {
            System.IO.Directory.CreateDirectory(_folder);
            return new SubscriptionManagerStorage(
                new LiteDatabaseFactory(),
                new SubscriptionManagerStorageOptions(new FilePath(Path.Combine(_folder, "subscriptions.db"))),
                factory,
                new Melvitia.Common.Utilities.IO.FileSystem(),
                NoOpLogger.Instance);
        }

        [Fact]
        public void A_stored_subscription_is_read_back_with_its_state()
        {
            var factory = new SubscriptionFactory();
            var storage = NewStorage(factory);

            var hub = new SubscriptionFolder("acc", new FileSystemId("hub-1", "h"), new FileSystemName("Hub"), "Hub", false);
            var project = new SubscriptionFolder("acc", new FileSystemId("project-1", "p"), new FileSystemName("Project"), "Project", true, hub.Id);
            ISubscription subscription = factory.CreateInitialSubscription("acc", new ISubscriptionFolder[] { hub, project });

            Assert.True(storage.AddOrUpdate(subscription));
            storage.UpdateState("acc", project.Id, SubscriptionState.Subscribed);

            ISubscription stored = storage.SingleOrDefault("acc", project.Id);
            Assert.NotNull(stored);
            Assert.Equal(SubscriptionState.Subscribed, stored.State);
            Assert.Equal(project.Id.UniqueId, stored.FolderId.UniqueId);
            Assert.Single(storage.GetAll());
        }

        [Fact]
        public void A_renamed_parent_folder_is_read_back_with_its_new_name()
        {
            var factory = new SubscriptionFactory();
            var storage = NewStorage(factory);

            var hub = new SubscriptionFolder("acc", new FileSystemId("hub-1", "h"), new FileSystemName("Hub"), "Hub", false);
            var project = new SubscriptionFolder("acc", new FileSystemId("project-1", "p"), new FileSystemName("Project"), "Project", true, hub.Id);
            storage.AddOrUpdate(factory.CreateInitialSubscription("acc", new ISubscriptionFolder[] { hub, project }));

            var renamedHub = new SubscriptionFolder("acc", hub.Id, new FileSystemName("Renamed Hub"), "Renamed Hub", false);
            Assert.False(storage.AddOrUpdate(factory.CreateInitialSubscription("acc", new ISubscriptionFolder[] { renamedHub, project })));

            ISubscription stored = storage.SingleOrDefault("acc", project.Id);
            Assert.Equal("Renamed Hub", stored.Folders.First().Name.Value);
        }
    }
}
