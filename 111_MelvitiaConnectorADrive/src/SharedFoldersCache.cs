/*
 * Reads the user's private folder shares from the drive micro service and names each one "first
 * last - share" after its creator. It wraps each name in a SharedFolder that holds the connector
 * Item and its permalink, and keeps that list in _sharedItems. GetFolderShares always fetches the
 * list again, while the lookups reuse the stored list and fetch it only if none is stored yet.
 * Each share name, compared without case, gets one lazily built hub data source. That data source
 * is set up with server settings whose URIs are adjusted to the drive's collection id.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading;
using Autodesk.Common;
using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.DesktopConnector.DataSources.API.CoreServices;
using Autodesk.DesktopConnector.DataSources.API.CoreServices.SingleSignOn;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;
using Autodesk.Extensions;
using Autodesk.Extensions.Conversion;
using Autodesk.Http.Fluent;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Connector.ADrive.DriveMicroService;
using Melvitia.Connector.ADrive.DriveMicroService.Requests;
using Melvitia.Connector.ADrive.DriveMicroService.Responses;
using Melvitia.Connector.ADrive.DriveMicroService.Responses.Attributes;
using Melvitia.Connector.ADrive.Properties;
using Melvitia.Connector.Forge.Common;
using Melvitia.Connector.Forge.Common.FileTransfer;
using Melvitia.Connector.Forge.Common.Settings;
namespace Melvitia.Connector.ADrive
{
    internal class SharedFoldersCache
    {
        internal class SharedFolder
        {
            /// <summary>
            /// Builds a read-only container Item for one share. Delete, move and rename are always
            /// off, and create and download follow IsViewable.
            /// </summary>
            public SharedFolder(DriveInfoAttributes driveInfo, TypedAttributes<ItemInfoAttributes> serverItem, string shareName, bool isErrorFolder = false)
            {
                Check.IsNotNull(serverItem, "serverItem");
                // ServerItem must be assigned before the Item initializer below, because
                // IsViewable reads ServerItem.
                ServerItem = serverItem;

                // The local path is just the share name, so each share sits directly under its
                // parent folder.
                var localPathForShare = new FolderRelativePath(shareName);
                var item = new Item(serverItem.Id.SafeUrlDecode_RFC6920(), shareName, localPathForShare, serverItem.Attributes.ModifiedDate.DateTime, serverItem.Attributes.CreatedDate.DateTime, true)
                {
                    CanDelete = false,
                    CanMove = false,
                    CanRename = false,
                    CanCreate = IsViewable,
                    IsDownloadable = IsViewable,

                    Properties =
                        new[]
                        {
                            new Autodesk.DesktopConnector.DataSources.API.Common.StringProperty("System.Author", serverItem.Attributes.CreatedBy.FirstName + " " + serverItem.Attributes.CreatedBy.LastName)
                        }
                };

                Item = item;

                // For a name shared by several server items, the Item is replaced by an
                // invalid-folder item, and the permalink below is built from that replacement.
                if (isErrorFolder)
                    Item = ItemFactory.GenerateInvalidFolderShareItem(Item, shareName);

                CloudUri = PermalinkUtils.PermalinkUriForItem(driveInfo.DriveWebUrl, Item);
            }

            /// <summary>
            /// HasFlag with a combined mask needs every flag, so a share granting Browse, View and
            /// Read but not Write is not viewable.
            /// </summary>
            public bool IsViewable => ServerItem.Attributes.Permissions.EffectivePermissions.HasFlag(Permissions.Browse | Permissions.View | Permissions.Read | Permissions.Write);

            public TypedAttributes<ItemInfoAttributes> ServerItem { get; }
            
            public Item Item { get; }
            public Uri CloudUri { get; }
        }

        internal class SharedFolderDataSource : HubDataSource
        {
            private readonly SharedFolder _sharedFolder;
            private readonly ICoreServices _coreServices;
            private readonly IDriveHubDetails _driveHubDetails;

            /// <summary>
            /// The base receives the share's hub details and organization prefix. The shared folder
            /// is kept so that its viewability can decide what GetChildren and GetCommands return.
            /// </summary>
            public SharedFolderDataSource(SharedFolder sharedFolder, ICoreServices coreServices, IDriveHubDetails driveHubDetails, string organizationPrefix, IFileTransfererFactory fileTransfererFactory, CancellationToken cancellationToken)
                : base(coreServices, "DRVSHR", driveHubDetails, organizationPrefix, fileTransfererFactory, cancellationToken, true)
            {
                Check.IsNotNull(driveHubDetails, "driveHubDetails");
                _sharedFolder = sharedFolder;
                _coreServices = coreServices;
                _driveHubDetails = driveHubDetails;
            }

            public override Item[] GetChildren(Autodesk.DesktopConnector.DataSources.API.Common.ExecutionContext executionContext, Item parentItem, bool containersOnly)
            {
                // A share that is not viewable lists no children and shows the view-only message
                // to the user instead.
                if (_sharedFolder.IsViewable)
                {
                    _coreServices.Logger?.Log(LogType.Debug, "SharedFolderDataSource.GetChildren default");
                    return base.GetChildren(executionContext, parentItem, containersOnly);
                }

                throw new Autodesk.DesktopConnector.DataSources.API.Common.ExpectedException("Drive", string.Empty, Resources.ViewOnlyShareMessage);
            }

            public override Command[] GetCommands(Autodesk.DesktopConnector.DataSources.API.Common.ExecutionContext executionContext, CommandContext context, IEnumerable<Command> currentCommands)
            {
                // A null SelectedItems counts as no selection.
                var itemSelected = context.SelectedItems != null && context.SelectedItems.Any();

                // Without full permissions and with nothing selected, the only command offered is
                // to view the share online.
                if (_sharedFolder.IsViewable || itemSelected)
                {
                    _coreServices.Logger?.Log(LogType.Debug, "SharedFolderDataSource.GetCommands default");
                    return base.GetCommands(executionContext, context, currentCommands);
                }

                var commands = new Command[] { new ViewSharedFolderOnlineCommand() };
                return commands;
            }

            /// <summary>
            /// Data belongs to this share when its file's parent folder is the share root, or when
            /// the root is among that parent's ancestors. The ancestor lookup is a second server
            /// call, made only when the direct parent check fails.
            /// </summary>
            protected override bool DoesDataBelongToThisHubDataSourceForGetItemFromData(Autodesk.DesktopConnector.DataSources.API.Common.ExecutionContext executionContext, WipData wipData)
            {
                var wipConnection = GetWipConnection();

                var wipDataUrn = Urn.FromString(wipData.FileUrn);
                var hubRootUrn = Urn.FromString(_driveHubDetails.RootFolderUrn);
                var requestId = executionContext.GetRequestId();

                var wipParentUrn = wipConnection.GetVersionedFile(wipDataUrn, requestId, ShutdownCancellationToken).Lineage.ParentFolderUrn;
                if (hubRootUrn.Equals(wipParentUrn))
                    return true;

                var parentFolderParents = wipConnection.GetFolderParents(wipParentUrn, requestId, ShutdownCancellationToken);
                return parentFolderParents.Any(pf => hubRootUrn.Equals(pf.Urn));
            }

            protected override bool ShouldChildrenBeRetrievedThroughA360(Item parentItem)
            {
                return false;
            }

            protected override bool ShouldAllowNewFolderCommand(Item item)
            {
                return true;
            }

            protected override bool IsRootFileAllowed => true;
        }

        private readonly IDriveMicroService _driveService;

        private readonly ICoreServices _coreServices;
        private readonly FolderRelativePath _sharedWithMeFolderPath;
        private readonly IDriveInfoCache _driveInfoCache;
        private readonly IFileTransfererFactory _fileTransfererFactory;
        /// <summary>
        /// Lazy delays the first drive info lookup until a data source is created, instead of
        /// running it in the constructor.
        /// </summary>
        private readonly Lazy<ServerSettings> _serverSettings;
        /// <summary>
        /// Null until the first fetch, then replaced on each refresh.
        /// </summary>
        private IEnumerable<SharedFolder> _sharedItems;

        /// <summary>
        /// Lazy values ensure that CreateHubDataSource runs once per share name, even if GetOrAdd
        /// invokes its factory from two threads at once.
        /// </summary>
        private readonly ConcurrentDictionary<string, Lazy<IHubDataSource>> _shareNameDataSourceCache
            = new ConcurrentDictionary<string, Lazy<IHubDataSource>>(StringComparer.OrdinalIgnoreCase);

        private readonly CancellationToken _shutdownCancellationToken;

        public SharedFoldersCache(IDriveMicroService driveService, IDriveInfoCache driveInfoCache, ICoreServices coreServices, IFileTransfererFactory fileTransfererFactory, FolderRelativePath sharedWithMeFolderPath, ServerSettings serverSettings, CancellationToken shutdownCancellationToken)
        {
            Check.IsNotNull(driveService, "driveService");
            Check.IsNotNull(driveInfoCache, "driveInfoCache");
            Check.IsNotNull(coreServices, "coreServices");
            Check.IsNotNull(sharedWithMeFolderPath, "sharedWithMeFolderPath");
            Check.IsNotNull(fileTransfererFactory, "fileTransfererFactory");
            Check.IsNotNull(serverSettings, "serverSettings");
            _driveService = driveService;
            _driveInfoCache = driveInfoCache;
            _coreServices = coreServices;
            _sharedWithMeFolderPath = sharedWithMeFolderPath;
            _fileTransfererFactory = fileTransfererFactory;
            _serverSettings = new Lazy<ServerSettings>(() => CreateAdjustedServerSettings(serverSettings, _driveInfoCache));
            _shutdownCancellationToken = shutdownCancellationToken;
        }

        /// <summary>
        /// Always refreshes, so the shares and their collision state match the server.
        /// </summary>
        public Item[] GetFolderShares()
        {
            return GetMicroServiceSharedFolders(true)
                    .Select(i => i.Item)
                    .ToArray();
        }

        /// <summary>
        /// Returns null when no share has that name. A matching share reuses any data source
        /// already built for its name.
        /// </summary>
        public HubItem GetSharedFolderHub(string sharedFolderName, CancellationToken cancellationToken)
        {
            var sharedFolder = GetSharedFolder(sharedFolderName);
            if (sharedFolder != null)
            {
                var hubDataSource = GetDataSourceForShare(sharedFolder, cancellationToken);
                return new HubItem { Item = sharedFolder.Item, HubDatasource = hubDataSource };
            }
            return null;
        }

        /// <summary>
        /// Matches the remapped display name, ignoring case, against the stored list. It fetches
        /// the list only when none is stored yet.
        /// </summary>
        public SharedFolder GetSharedFolder(string sharedFolderName)
        {
            var sharedWithMeItems = GetMicroServiceSharedFolders(false);
            var foundSharedFolder = sharedWithMeItems.FirstOrDefault(f => f.Item.Name.Equals(sharedFolderName, StringComparison.OrdinalIgnoreCase));
            return foundSharedFolder;
        }

        /// <summary>
        /// A creator with first name F and last name L who shares folder S yields "F L - S".
        /// </summary>
        private static string GetRemappedShareName(TypedAttributes<ItemInfoAttributes> itemInfo)
        {
            var ia = itemInfo.Attributes;
            var shareName  = ia.Name;
            var createdBy  = ia.CreatedBy;
            var firstName  = createdBy.FirstName;
            var lastName   = createdBy.LastName;

            var shareNameRemapped = firstName + " " + lastName + " - " + shareName;

            return shareNameRemapped;
        }

        private IEnumerable<SharedFolder> GetMicroServiceSharedFolders(bool refreshCache)
        {
            // When no list is stored yet, a fetch happens even if refreshCache is false.
            if (_sharedItems != null && !refreshCache)
                return _sharedItems;

            var driveInfo = _driveInfoCache.GetDriveInfo();

            var microServiceSharedFolders = _driveService
                                            .GetPrivateFolderShares(new GetPrivateFolderSharesRequest(driveInfo.CollectionId))
                                            .GetSynchronousResult()
                                            .Body.Data
                                            .ToArray();

            // Two shares both named S by creators with the same first and last names group under
            // one key. Only the first is kept, and it is flagged as a collision, so it shows as an
            // invalid folder share.
            var groupForServerItems =
                         from groupShareNameForServerItems in microServiceSharedFolders.GroupBy(f => GetRemappedShareName(f))
                         let hasCollisions = groupShareNameForServerItems.Skip(1)
                                                                         .Any()
                         let serverItem = groupShareNameForServerItems.First()
                         select new SharedFolder(driveInfo, serverItem, groupShareNameForServerItems.Key, hasCollisions);
            // The list is built once here, so later enumerations reuse the same SharedFolder
            // objects instead of building new ones.
            _sharedItems = groupForServerItems.ToList();
            return _sharedItems;
        }

        public IEnumerable<IHubDataSource> GetAllSharedFolderHubDataSources()
        {
            // Data sources built here use the shutdown token rather than a caller's token.
            return GetMicroServiceSharedFolders(false).Select(sf => GetDataSourceForShare(sf, _shutdownCancellationToken)).ToList();
        }

        private IHubDataSource GetDataSourceForShare(SharedFolder sharedFolder, CancellationToken cancellationToken)
        {
            var shareName = sharedFolder.Item.Name;
            // The SharedFolder and token captured are those of the call that first adds the name.
            // Later calls with the same name get that same instance.
            var dataSourceLazy = _shareNameDataSourceCache.GetOrAdd(shareName, shareName2 => new Lazy<IHubDataSource>(() => CreateHubDataSource(shareName2, sharedFolder, cancellationToken)));
            return dataSourceLazy.Value;
        }

        /// <summary>
        /// Builds the hub data source for a share as seen by its creator. The creator's user info
        /// and the share's decoded URN form the hub details, and the organization prefix is the
        /// shared-with-me path combined with the share name.
        /// </summary>
        private IHubDataSource CreateHubDataSource(string shareName, SharedFolder sharedFolder, CancellationToken cancellationToken) {
            var serverItem = sharedFolder.ServerItem;
            var userInfo = new UserInfo(serverItem.Attributes.CreatedBy.Email, serverItem.Attributes.CreatedBy.FirstName,
                                         serverItem.Attributes.CreatedBy.LastName, serverItem.Attributes.CreatedBy.UserId);

            var driveBaseUri = _driveInfoCache.GetDriveInfo().DriveWebUrl;
            // Throws if decoding the share id gives null, because every URN-based value below
            // depends on it.
            var shareFolderUrnStr = ExceptionUtils.GetNonNullOrThrow(serverItem.Id.SafeUrlDecode_RFC6920(), "SafeUrn", "CreateHubDataSource");
            // The object id is the share URN followed directly by the creator's user id, with no
            // separator.
            var shareFolderObjectId = shareFolderUrnStr + userInfo.Id;
            var driveHubDetails = new DriveHubDetails(shareFolderUrnStr, DriveHubType.MyDrive, true, userInfo, shareFolderObjectId, driveBaseUri);

            var shareFolderDataSource = new SharedFolderDataSource(sharedFolder, _coreServices, driveHubDetails, Path.Combine(_sharedWithMeFolderPath, shareName), _fileTransfererFactory, cancellationToken);
            // The last argument joins first name, last name and share name with no separators, so
            // F, L and S give "FLS".
            shareFolderDataSource.Initialize(new Autodesk.DesktopConnector.DataSources.API.Common.ExecutionContext(), driveHubDetails.RootFolderUrn, _serverSettings.Value, userInfo.FirstName + userInfo.LastName + shareName);

            // The WIP connection is read from the initialized data source, so SetProjectManager
            // has to come after Initialize.
            var wipConn = shareFolderDataSource.GetWipConnection();
            shareFolderDataSource.SetProjectManager(new DriveMicroServiceProjectNameManager(wipConn, shareFolderUrnStr, folderShareInServerPath: true));
            return shareFolderDataSource;
        }

        /// <summary>
        /// Copies the given settings and adjusts the copy's URIs, using the browser URI prefix and
        /// a relative path of "/" followed by the drive's collection id. For example, collection id
        /// c1 gives "/c1".
        /// </summary>
        private static ServerSettings CreateAdjustedServerSettings(ServerSettings serverSettings, IDriveInfoCache driveInfoCache)
        {
            var retVal = new ServerSettings(serverSettings);
            var collectionId = driveInfoCache.GetDriveInfo().CollectionId;
            var newRelativeUri = "/" + collectionId;
            var prefix = serverSettings.AutodeskDriveBrowserUriPrefix;
            ForgeDataSource.AdjustServerSettingsUris(retVal, prefix, newRelativeUri);
            return retVal;
        }
    }
}
