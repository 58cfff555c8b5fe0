/*
 * Adapts the add-in framework's V1400 bridge interface to the DriveDataSource API. Each bridge
 * method builds a Common.ExecutionContext from the stored host and instance information, converts
 * the framework arguments into API types, and forwards the call to Implementation inside
 * ApiWrapper.Execute. Any result is converted back into a framework view. InitializeBridge fills
 * HostInformation and DataSourceInstanceInformation, so calls made after it carry them in their
 * context. The remaining types are the API-side request and response shapes, with their
 * conversions to and from the framework views.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;
using Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges;
using Autodesk.Common;
using Autodesk.Common.IO;
using Autodesk.DesktopConnector.DataSources.API.Common;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;
using Autodesk.DesktopConnector.DataSources.API.CoreServices;
using ExecutionContext = Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext;
using Item = Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource.Item;
using FilePath = Autodesk.Common.IO.FilePath;
using FolderRelativePath = Autodesk.Common.IO.FolderRelativePath;

namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSourceBridge
{
    public class DriveDataSourceBridgeBootstrap : IDataSourceBridge
    {
        /// <summary>
        /// The bridge logic that every interface method delegates to; it has to be assigned before
        /// the bridge is used.
        /// </summary>
        public DriveDataSourceBridge Implementation { get; set; }

        /// <summary>
        /// Set by InitializeBridge and read into the execution context of each later call.
        /// </summary>
        internal Common.HostInformation HostInformation { get; set; }
        internal DataSourceInstanceInformation DataSourceInstanceInformation { get; set; }

        public void InitializeBridge(ExecutionContext executionContext, ILogger logger)
        {
            // The context is built from the two properties as they are before the lambda below
            // assigns them, so during initialization it holds their earlier values.
            var context = new Common.ExecutionContext(HostInformation, DataSourceInstanceInformation, executionContext);
            ApiWrapper.Execute(() =>
            {
                HostInformation = Common.HostInformation.CreateFromHostFile();
                // GetType() gives the runtime type, so a subclass in another assembly reports its
                // own file version, while the next line always reads this bootstrap's assembly and
                // takes the ProductVersion instead.
                var bridgeVersion = FileVersionInfo.GetVersionInfo(GetType().Assembly.Location);
                var dataSourceVersion =
                    FileVersionInfo.GetVersionInfo(typeof (DriveDataSourceBridgeBootstrap).Assembly.Location);
                DataSourceInstanceInformation = new DataSourceInstanceInformation(Common.DataSourceInstanceInformation.Type.Bridge,
                    Implementation.RequestIdName,
                    bridgeVersion.FileVersion,
                    dataSourceVersion.ProductVersion);

                // The logger wraps the framework logger under the instance name, so messages from
                // the implementation carry its identity.
                Implementation.Initialize(context, new Logger(DataSourceInstanceInformation.Name, logger));
            }, Implementation?.Logger, context);
        }

        /// <summary>
        /// The framework operation is cast to the API BridgeOperation enum, which assumes both
        /// enums use the same underlying values.
        /// </summary>
        public bool SupportsProviders(ExecutionContext executionContext, BridgeProviderInformation source,
            BridgeProviderInformation destination, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.BridgeOperation bridgeOperation)
        {
            var context = new Common.ExecutionContext(HostInformation, DataSourceInstanceInformation, executionContext);
            return ApiWrapper.Execute(() =>
                Implementation.SupportsDataSources(
                    context,
                    new DataSourceInformation(source), new DataSourceInformation(destination),
                    (BridgeOperation)bridgeOperation), Implementation?.Logger, context);
        }

        /// <summary>
        /// A null items array stays null through the ?.Select, and the API response is converted
        /// back into the framework's ShouldUploadItemsResponse.
        /// </summary>
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.ShouldUploadItemsResponse ShouldUploadItems(ExecutionContext executionContext,
            IBridgeProvider source, IBridgeProvider destination, ProviderRelationship relationship,
            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.UploadableItem[] items)
        {
            var context = new Common.ExecutionContext(HostInformation, DataSourceInstanceInformation, executionContext);
            return ApiWrapper.Execute(() =>
                Implementation.ShouldUploadItems(context, new DriveDataSource(source), new DriveDataSource(destination), (DataSourceRelationship)relationship,
                    items?.Select(i => new UploadableItem(i)).ToArray())
            , Implementation?.Logger, context)
                .ToProviderViews();
        }


        /// <summary>
        /// Wraps both providers as DriveDataSource instances and converts each uploaded item,
        /// including its properties and file path, before notifying the implementation.
        /// </summary>
        public void UploadCompleted(ExecutionContext executionContext, IBridgeProvider source,
            IBridgeProvider destination, ProviderRelationship relationship, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.UploadedItem[] items)
        {
            var context = new Common.ExecutionContext(HostInformation, DataSourceInstanceInformation, executionContext);
            ApiWrapper.Execute(() => Implementation.UploadCompleted(context, new DriveDataSource(source),
                new DriveDataSource(destination),
                (DataSourceRelationship)relationship, items?.Select(i => new UploadedItem(i)).ToArray())
            , Implementation?.Logger, context);
        }


        /// <summary>
        /// Both items are converted with ToApi, and the API LocalState returned is cast back to the
        /// framework enum.
        /// </summary>
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.LocalState GetLocalState(ExecutionContext executionContext, IBridgeProvider primaryProvider,
            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item primaryItem, IBridgeProvider workspaceProvider, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item workspaceItem)
        {
            var context = new Common.ExecutionContext(HostInformation, DataSourceInstanceInformation, executionContext);
            return (Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.LocalState)ApiWrapper.Execute(() => Implementation.GetLocalState(context, new DriveDataSource(primaryProvider),
                        primaryItem.ToApi(), new DriveDataSource(workspaceProvider), workspaceItem.ToApi()),
                        Implementation?.Logger, context);
        }
    }


    /// <summary>
    /// Lists the source/destination pairs the implementation asks the bridge to leave out of an
    /// upload.
    /// </summary>
    public class ShouldUploadItemsResponse
    {
        /// <summary>
        /// The default constructor uses an empty sequence, meaning nothing is skipped.
        /// </summary>
        public ShouldUploadItemsResponse() : this(Enumerable.Empty<SkipUploadItem>()) { }

        public ShouldUploadItemsResponse(IEnumerable<SkipUploadItem> itemsToSkip)
        {
            ItemsToSkip = itemsToSkip;
        }

        public IEnumerable<SkipUploadItem> ItemsToSkip { get; private set; }

        /// <summary>
        /// The sequence is only enumerated here; a null ItemsToSkip yields a null array rather than
        /// an empty one.
        /// </summary>
        internal Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.ShouldUploadItemsResponse ToProviderViews()
        {
            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.SkipUploadItem[] skipUploadItems = ItemsToSkip?.Select(i => i.ToProviderViews())?.ToArray();
            return new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.ShouldUploadItemsResponse(skipUploadItems);
        }
    }

    /// <summary>
    /// Pairs one source item with the destination item it would have been uploaded to.
    /// </summary>
    public class SkipUploadItem
    {
        public SkipUploadItem(Item sourceItem, Item destinationItem)
        {
            SourceItem = sourceItem;
            DestinationItem = destinationItem;
        }

        public Item SourceItem { get; set; }
        public Item DestinationItem { get; set; }

        internal Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.SkipUploadItem ToProviderViews()
        {
            return new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.SkipUploadItem(SourceItem.ToProviderViews(), DestinationItem.ToProviderViews());
        }
    }

    /// <summary>
    /// Read-only view of one framework upload candidate, built only from the framework type by the
    /// internal constructor.
    /// </summary>
    public struct UploadableItem
    {
        internal UploadableItem(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.UploadableItem uploadableItem)
        {
            SourceItem = uploadableItem.SourceItem.ToApi();
            // The framework gives the destination as a plain relative path, which is wrapped as a
            // FolderRelativePath.
            DestinationRelativePath = new FolderRelativePath(uploadableItem.DestinationRelativePath);
            DestinationItem = uploadableItem.DestinationItem.ToApi();
        }

        public Item SourceItem { get; private set; }

        public Item DestinationItem { get; private set; }

        public FolderRelativePath DestinationRelativePath { get; private set; }
    }

    /// <summary>
    /// Describes a finished upload: both items, their string properties and an optional local file
    /// path.
    /// </summary>
    public class UploadedItem
    {
        internal UploadedItem(Item sourceItem, Item destinationItem, 
            IEnumerable<StringProperty> properties, FilePath filePath)
        {
            SourceItem = sourceItem;
            DestinationItem = destinationItem;
            this.Properties = properties;
            this.FilePath = filePath;
        }

        /// <summary>
        /// A null or empty framework file path becomes a null FilePath instead of a FilePath over
        /// an empty string, and null properties stay null.
        /// </summary>
        internal UploadedItem(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.UploadedItem uploadedItem)
            : this(uploadedItem.SourceItem.ToApi(), uploadedItem.DestinationItem.ToApi(), uploadedItem.Properties?.ToAPI(),
                  string.IsNullOrEmpty((string)uploadedItem.FilePath) ? null : new FilePath((string)uploadedItem.FilePath))
        {
        }

        public Item SourceItem { get; }
        public Item DestinationItem { get; }
        public FilePath FilePath { get; }
        public IEnumerable<StringProperty> Properties { get; }
    }
}
