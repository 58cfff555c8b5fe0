using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.Server.Core.Providers;
using Xunit;

namespace Melvitia.Server.Core.Tests
{
    public class CoreProviderListingTests
    {
        [Fact]
        public void AWorkspaceItemWhoseStateSaysItHasNoMetadataIsNotTakenAsCachedFromTheCloud()
        {
            var localOnly = new Item { Id = @"C:\Drive\Notes.txt", RelativePath = "Notes.txt", State = new[] { new KeyValuePair("HasMetadata", "false") } };

            Assert.False(CoreProvider.CoreGetChildren.DoesItemHaveMetaDataFile(localOnly));
        }
    }
}
