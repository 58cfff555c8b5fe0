using System.AddIn.Contract;
using System.AddIn.Pipeline;
using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common;
using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.BridgeProvider;
using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Logger;
using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge
{
    /// <summary>
    /// Contract for the bridges between data source providers.
    /// </summary>
    [AddInContract]
    public interface IDataSourceBridge : IContract
    {
        /// <summary>
        /// Initializes the bridge.
        /// </summary>
        /// <param name="executionContext">Context in which the Add-In is being executed.</param>
        /// <param name="logger">The core logger.</param>
        void InitializeBridge(ExecutionContext executionContext, ILogger logger);

        /// <summary>
        /// Indicates whether the bridge supports the given providers for the given operation.
        /// </summary>
        /// <param name="executionContext">Context in which the Add-In is being executed.</param>
        /// <param name="source">The source provider.</param>
        /// <param name="destination">The destination provider.</param>
        /// <param name="bridgeOperation">The bridge operation.</param>
        /// <returns>true if the providers are supported, false otherwise.</returns>
        bool SupportsProviders(ExecutionContext executionContext, BridgeProviderInformation source, BridgeProviderInformation destination, BridgeOperation bridgeOperation);

        /// <summary>
        /// Asks the bridge whether the items should be uploaded.
        /// </summary>
        /// <param name="executionContext">Context in which the Add-In is being executed.</param>
        /// <param name="source">The source provider.</param>
        /// <param name="destination">The destination provider.</param>
        /// <param name="relationship">The relationship between the providers.</param>
        /// <param name="items">The items to be uploaded.</param>
        /// <returns>The response for the items.</returns>
        ShouldUploadItemsResponse ShouldUploadItems(ExecutionContext executionContext, IBridgeProvider source, IBridgeProvider destination, ProviderRelationship relationship, UploadableItem[] items);

        /// <summary>
        /// Notifies the bridge that the upload has completed.
        /// </summary>
        /// <param name="executionContext">Context in which the Add-In is being executed.</param>
        /// <param name="source">The source provider.</param>
        /// <param name="destination">The destination provider.</param>
        /// <param name="relationship">The relationship between the providers.</param>
        /// <param name="items">The uploaded items.</param>
        void UploadCompleted(ExecutionContext executionContext, IBridgeProvider source, IBridgeProvider destination, ProviderRelationship relationship, UploadedItem[] items);

        /// <summary>
        /// Gets the local state of an item.
        /// </summary>
        /// <param name="executionContext">Context in which the Add-In is being executed.</param>
        /// <param name="primaryProvider">The primary provider.</param>
        /// <param name="primaryItem">The item in the primary provider.</param>
        /// <param name="workspaceProvider">The workspace provider.</param>
        /// <param name="workspaceItem">The item in the workspace provider.</param>
        /// <returns>The local state of the item.</returns>
        LocalState GetLocalState(ExecutionContext executionContext, IBridgeProvider primaryProvider, ItemContract primaryItem, IBridgeProvider workspaceProvider, ItemContract workspaceItem);
    }
}
