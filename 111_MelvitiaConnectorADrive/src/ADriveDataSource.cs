/*
 * Presents a drive as two root folders: a MyData folder backed by the hub the logged-in user owns,
 * and a SharedWithMe folder that lists folder shares held in a SharedFoldersCache. CreateHubCache
 * must run before any member that reads SharedFolderCache, because only that method builds the
 * shared-folder cache. Organized paths such as "<MyData>\a\b" or "<SharedWithMe>\<share>\a" are
 * rewritten into hub paths under the "Drive Project" root project, and hub paths are mapped back
 * by swapping that root for an organization prefix. Entitlement of the MyData hub gates browsing
 * and the commands offered, and ExecuteCommand routes the drive-specific commands by id.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;
using Autodesk.DesktopConnector.DataSources.API.Common;
using Autodesk.DesktopConnector.DataSources.API.CoreServices.SingleSignOn;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Common.Utilities.General;
using Melvitia.Connector.ADrive.DriveMicroService;
using Melvitia.Connector.ADrive.Paths;
using Melvitia.Connector.Forge.Common;
using Melvitia.Connector.Forge.Common.Connections;
using Melvitia.Connector.Forge.Common.FileTransfer;
using Melvitia.Connector.Forge.Common.Properties;
using Melvitia.Connector.Forge.Common.Settings;
using Constants = Melvitia.Connector.ADrive.Constants;
using ExecutionContext = Autodesk.DesktopConnector.DataSources.API.Common.ExecutionContext;
using Microsoft.Extensions.DependencyInjection;

namespace Melvitia.Connector.ADrive
{
    /// <summary>
    /// Forge data source specialised for drive hubs; it overrides the hooks for special folders,
    /// path conversion and commands, and leaves the rest to ForgeDataSource.
    /// </summary>
    internal class ADriveDataSource : ForgeDataSource
    {
        /// <summary>
        /// Name of the root project item inside every drive hub; hub-side paths for MyData and
        /// folder shares are built under this name.
        /// </summary>
        public const string ADriveProjectName = "Drive Project";

        /// <summary>
        /// Ids given to the two placeholder root items; IsSpecialMyDataItem also recognises the
        /// MyData placeholder by its id.
        /// </summary>
        private const string SharedWithMeSpecialFolderId = "$SharedWithMe";
        private const string MyDataSpecialFolderId = "$MyData";

        /// <summary>
        /// Offered as the only whitespace command on the MyData placeholder, when that folder has
        /// no backing project.
        /// </summary>
        private readonly GoToDriveWebCommand _a360GoToRootCommand;
        /// <summary>
        /// Same go-to-web target but with the GoToCommandText label; it becomes the only command
        /// whenever the MyData hub is not entitled.
        /// </summary>
        private readonly GoToDriveWebCommand _expiredViewOnlineCommand;
        private readonly ViewOnlineCommand _viewOnlineCommand;
        private readonly ViewSharedFolderOnlineCommand _viewSharedFolderOnlineCommand;
        private readonly CopyLinkCommand _copyLinkCommand;
        private readonly ServerSettings _serverSettings;
        /// <summary>
        /// Shared with the SharedFoldersCache built in CreateHubCache.
        /// </summary>
        private readonly FileTransfererFactory _fileTransfererFactory = new FileTransfererFactory();

        /// <summary>
        /// Null until CreateHubCache assigns it, and replaced on every later call; the property
        /// below throws instead of returning null, while ExecuteCommand reads the field directly so
        /// a missing cache just falls through.
        /// </summary>
        private SharedFoldersCache _sharedFolderCache;
        private SharedFoldersCache SharedFolderCache =>
            _sharedFolderCache ?? throw new InvalidOperationException("Hub not initialized.  Private Folder Shares can not be computed.");

        /// <summary>
        /// Public entry point using the default hub data source factory; the internal overload lets
        /// tests inject their own.
        /// </summary>
        public ADriveDataSource(ForgeConnectorConfiguration connectorConfiguration)
            : this(connectorConfiguration, new HubDataSourceFactory())
        { }

        internal ADriveDataSource(ForgeConnectorConfiguration connectorConfiguration, IHubDataSourceFactory hubDataSourceFactory)
            : base(connectorConfiguration, hubDataSourceFactory)
        {
            _serverSettings = new ServerSettings();
            // Both go-to commands read the base Settings, which exist once the base constructor
            // has run; A360BrowserUri is checked before the URI is built.
            _a360GoToRootCommand = CreateGoToDriveWebCommand();
            _expiredViewOnlineCommand = CreateGoToDriveWebCommand(Resources.GoToCommandText);
            _viewOnlineCommand = new ViewOnlineCommand();
            _viewSharedFolderOnlineCommand = new ViewSharedFolderOnlineCommand();
            _copyLinkCommand = new CopyLinkCommand();
        }

        /// <summary>
        /// Builds a fresh DI container, resolves a three-legged drive micro service tied to single
        /// sign-on, and shares one DriveInfoCache between the shared-folder cache and the returned
        /// hub cache. Share paths are rooted at the SharedWithMe item's relative path; field
        /// initializers run before any constructor, so that item already exists.
        /// </summary>
        protected override IHubCache CreateHubCache(ExecutionContext executionContext)
        {
            var services = new ServiceCollection();
            services.AddDriveMicroServiceThreeLegged(CoreServices.SingleSignOnService);
            var serviceProvider = services.BuildServiceProvider();
            var driveMicroService = serviceProvider.GetRequiredService<IDriveMicroService>();
            var driveInfoCache = new DriveInfoCache(driveMicroService, CoreServices.SingleSignOnService);
            _sharedFolderCache = new SharedFoldersCache(
                driveMicroService, driveInfoCache, CoreServices, _fileTransfererFactory,
                new FolderRelativePath((string)_sharedWithMeItem.RelativePath), _serverSettings, ShutdownCancellationToken);

            return new DriveMicroServiceHubCache(_serverSettings, driveInfoCache, CoreServices.SingleSignOnService);
        }

        protected override IHubDataSource CreateHubDataSourceForHub(IHubDetails hub, string uniqueRootId)
        {
            var hubDataSource = base.CreateHubDataSourceForHub(hub, uniqueRootId);
            // Every hub handled here must be an IDriveHubDetails; any other type makes this cast
            // throw InvalidCastException.
            var driveHub = (IDriveHubDetails)hub;

            var wipConnection = hubDataSource.GetWipConnection();
            // The project manager is rooted at the hub's root folder URN and told that
            // folder-share names are not part of server paths.
            hubDataSource.SetProjectManager(new DriveMicroServiceProjectNameManager(wipConnection, driveHub.RootFolderUrn, folderShareInServerPath: false));
            return hubDataSource;
        }

        /// <summary>
        /// Always exactly two roots, MyData first. When the MyData hub has a Drive Project item,
        /// that item is shown renamed as MyData; otherwise the placeholder stands in, which the
        /// special-folder checks then treat as special.
        /// </summary>
        protected override Item[] GetRootItems()
        {
            var drive = GetMyDataProjectOrganizedItem() ?? _myDataItem;
            var root = drive;

            return new[] { root, _sharedWithMeItem };
        }

        public override IEnumerable<Item> GetChildren(ExecutionContext executionContext, Item parentItem, bool foldersOnly)
        {
            // Items outside MyData always pass; MyData or anything below it fails when no MyDrive
            // hub exists or it is not entitled.
            if (!IsItemUnderEntitledHub(parentItem))
            {
                // The user sees the expiry message, while AnalyticsMessage carries a separate
                // fixed text for telemetry.
                throw new ExpectedException("DriveConnector", string.Empty,
                    Resources.ADriveSubscriptionExpiredMessage)
                { AnalyticsMessage = "GetChildren operation can not be completed because the user is not subscribed" };
            }

            return base.GetChildren(executionContext, parentItem, foldersOnly);
        }

        /// <summary>
        /// Created once per instance by static helpers; their paths are single segments equal to
        /// the special-folder names.
        /// </summary>
        private readonly Item _sharedWithMeItem = CreateSharedWithMeOrganizedSpecialFolderItem();
        private readonly Item _myDataItem = CreateRootSpecialFolderItem(MyDataSpecialFolderId, Constants.SpecialFolders.MyDataFolderName);

        // Special folder lookups.

        protected override bool IsSpecialFolder(Item item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));

            // SharedWithMe is matched by path alone; MyData only counts when it is the
            // placeholder.
            return IsSharedWithMeOrganizedSpecialFolderItem(item) || IsSpecialMyDataItem(item);
        }

        protected override Item GetSpecialFolder(RelativePath path)
        {
            // The SharedWithMe path always resolves to the placeholder; the MyData path does so
            // only while no Drive Project item backs it, and any other path gives null.
            if (IsSharedWithMeOrganizedSpecialFolderItem(path)) return _sharedWithMeItem;
            if (IsSpecialMyDataFolder(path)) return _myDataItem;

            return null;
        }

        protected override Item[] GetSpecialFolderContents(Item parentItem)
        {
            if (parentItem == null) throw new ArgumentNullException(nameof(parentItem));

            // Special folders starting from the primary first SdkHub...
            if (IsSharedWithMeOrganizedSpecialFolderItem(parentItem)) return GetSharedWithMeProjectsOrganizedItems();
            // Matched by path, so this also fires for a MyData item with a backing project;
            // listing MyData's contents here always throws the "not set up" message.
            if (IsMyDataItem(parentItem))
            {
                throw new InvalidOperationException(Resources.ADriveNotSetUpMessage);
            }

            throw new InvalidOperationException($"called {nameof(GetSpecialFolderContents)} with an item that is not a special folder");
        }

        protected override string GetOrganizationPrefixForHub(IHubDetails hub)
        {
            // The MyData hub maps to the bare MyData folder name; every other hub maps to
            // "<SharedWithMe>\<owner first and last name>".
            if (IsMyDataHub(hub)) return Constants.SpecialFolders.MyDataFolderName;

            if (IsSharedWithMeHub(hub)) return GetOrganizationPrefixForHub_SharedWithMe(hub);

            throw new InvalidOperationException("Unknown hub");
        }

        protected override IDictionary<RelativePath, string> GetOverridePathPrefixForRelatedData(IEnumerable<RelativePath> paths)
        {
            // The parser decides which related paths get a replacement prefix; the map holds only
            // its results.
            var relatedPathProcessor = new ADriveRelatedDataPathPrefixOverrideParser();
            return relatedPathProcessor.ComputePathPrefixOverride(paths);
        }

        protected override FilePath GetOrCreateInventorProjectFile(ExecutionContext executionContext, HubItem hubItem)
        {
            if (hubItem == null) throw new ArgumentNullException(nameof(hubItem));

            // The project file is named after this connector's configured name and written at the
            // hub's workspace root. workspaceRootName is the root's last segment, so a root of
            // C:\Work\Drive yields "Drive".
            var name = Configuration.Name;
            var hubDataSource = hubItem.HubDatasource;
            var workspaceRoot = GetWorkspaceRootForHub(hubDataSource);
            var workspaceRootName = new DirectoryInfo(workspaceRoot).Name;

            return InventorProjectFile.GetOrCreateInventorProjectFile(null, name, workspaceRoot, workspaceRootName);
        }

        protected override HubItem ConvertOrganizedItemToHubItem(Item organizedItemToConvert,
            CancellationToken cancellationToken)
        {
            if (organizedItemToConvert == null) throw new ArgumentNullException(nameof(organizedItemToConvert));

            // Splits the organized path into its first segment and the rest; the first segment
            // picks the branch, and an empty one or an unknown folder gives null. Both branches
            // overwrite RelativePath on the item passed in.
            var parsedPath = RemoveTopLevelFolderFromPath(organizedItemToConvert.RelativePath);
            var topFolder = parsedPath.TopLevelFolder;
            if (string.IsNullOrEmpty((string)topFolder)) return null;

            if (IsMyDataFolder(topFolder))
            {
                return ConvertOrganizedItemToHubItem_WithinMyData(organizedItemToConvert, parsedPath.RemainingPath);
            }

            if (IsSharedWithMeOrganizedSpecialFolderItem(topFolder))
            {
                return ConvertOrganizedItemToHubItem_WithinPrivateFolderShare(organizedItemToConvert, parsedPath.RemainingPath, cancellationToken);
            }

            return null;
        }

        protected override RelativePath ConvertHubPathToOrganizedPath(RelativePath hubPath, string organizationPrefix)
        {
            // Drops the hub path's first segment, the Drive Project root, and puts the
            // organization prefix in its place: "Drive Project\a\b.dwg" with prefix P becomes
            // "P\a\b.dwg".
            var parsedPath = RemoveTopLevelFolderFromPath(hubPath);
            return AddPrefixToPath(parsedPath.RemainingPath, organizationPrefix);
        }

        // Commands...
        public override GetItemFromDataResponse GetItemFromData(ExecutionContext executionContext, string data)
        {
            // Login is ensured before any hub or shared-folder lookup.
            EnsureLogin(executionContext);

            // We need to try to find the correct Hub to use for the whitespaceData item requested.
            var sharedHubDatasources = GetSharedHubDataSources();
            // Shared-folder hubs are tried first, and the first hub whose handler reports success
            // supplies the answer; SharedFolderCache throws if CreateHubCache has not run yet.
            var regularHubDataSources = GetRegularHubDataSources(); // We do this second, because this is how SPWD used it..
            foreach (var hubDataSource in sharedHubDatasources.Concat(regularHubDataSources))
            {
                if (GetItemFromDataForHubDataSource(executionContext, hubDataSource, data, out var result))
                {
                    return result;
                }
            }

            // Incompatible tells the caller that no drive hub recognised the data.
            return new GetItemFromDataResponse(GetItemFromDataResponse.DataFormatStatus.Incompatible); // Caller should try other connectors...
        }
        
        private IEnumerable<IHubDataSource> GetSharedHubDataSources()
        {
            return SharedFolderCache.GetAllSharedFolderHubDataSources();
        }

        private IEnumerable<IHubDataSource> GetRegularHubDataSources()
        {
            // Hubs with no data source are dropped, and the list is materialised so the hub data
            // sources are resolved only once.
            return GetHubs().Select(h => GetHubDataSourceForHub(h)).WhereNotNull().ToList();
        }

        protected override IEnumerable<Command> AdjustCommands(ExecutionContext executionContext, CommandContext selectionContext,
            Item containerItem, HubItem containerHubItem, ItemOrganizer organizer, IEnumerable<Command> currentCommands)
        {
            // Order matters: expired entitlement overrides everything, then the unorganized MyData
            // placeholder gets only the go-to-root command, and only after both checks are the
            // standard commands adjusted.
            if (!IsItemUnderEntitledHub(containerItem))
            {
                return GetEntitlementExpiredWhitespaceCommands();
            }

            if (organizer == null && IsSpecialMyDataItem(containerItem))
            {
                return GetSpecialFolderWhitespaceCommands_MyData();
            }

            // The generic online-view and copy-link commands are swapped for the drive versions in
            // place, so their menu position is kept.
            var adjustedCommands = ReplaceCommand(currentCommands, "Fusion.GoToA360", _viewOnlineCommand);
            adjustedCommands = ReplaceCommand(adjustedCommands, "Fusion.CopyLinkA360", _copyLinkCommand);

            return adjustedCommands;
        }

        // Command execution.
        protected override CommandResult ExecuteCommand(ExecutionContext executionContext, string commandId,
            CommandContext selectionContext, ItemOrganizer organizer)
        {
            // Dispatches on command id; ids not handled here, or a shared folder that cannot be
            // found, give null.
            if (commandId == _expiredViewOnlineCommand.Id) return _expiredViewOnlineCommand.ExecuteCommand();

            if (commandId == _viewOnlineCommand.Id)
            {
                var selfUrl = GetBaseUrlFromOrganizerSelfLink(organizer);
                // Uses the first selected item only; Enumerable.First throws
                // InvalidOperationException when nothing is selected.
                return ViewOnlineCommand.ExecuteCommand(CoreServices.SingleSignOnService, selfUrl, selectionContext.SelectedItems.First());
            }

            // Checks the field rather than the property so an unset cache does not throw. The
            // share is looked up by the current folder's name, and because the copy-link test is
            // an else branch it is reached only when this condition is false.
            if (commandId == _viewSharedFolderOnlineCommand.Id && _sharedFolderCache != null)
            {
                var sharedFolder = _sharedFolderCache.GetSharedFolder(selectionContext.CurrentFolder.Name);
                if (sharedFolder != null)
                {
                    return ViewSharedFolderOnlineCommand.ExecuteCommand(CoreServices.SingleSignOnService, sharedFolder);
                }
            }
            else if (commandId == _copyLinkCommand.Id)
            {
                var baseUrl = GetBaseUrlFromOrganizerSelfLink(organizer);
                var processService = PlatformServices.GetInstanceOf<IProcessService>();
                return _copyLinkCommand.ExecuteCommand(processService, baseUrl, selectionContext.SelectedItems.First(), executionContext.ParentWindowHandle);
            }

            return null;
        }

        private static string GetBaseUrlFromOrganizerSelfLink(ItemOrganizer organizer)
        {
            // Takes the self link of the organizer's first hub data source; First throws when the
            // organizer has none, and a null link becomes an empty string.
            var selfUrl = organizer.HubDatasourcesByOrganizationPrefix.First().Value.HubDetails.Links.Self;
            return selfUrl ?? "";
        }

        private bool IsMyDataEntitled()
        {
            // Here MyData is found by hub type, while GetMyDataHub finds it by owner id. No
            // MyDrive hub counts as not entitled, and a hub that is not an IDriveHubDetails makes
            // Cast throw.
            var myDataHub = GetHubs().Cast<IDriveHubDetails>().FirstOrDefault(hub => hub.HubType == DriveHubType.MyDrive);
            if (myDataHub == null)
                return false;
            return myDataHub.IsEntitled;
        }

        private bool IsItemUnderEntitledHub(Item item)
        {
            // Entitlement only constrains MyData and its descendants; everything else is always
            // allowed.
            return !IsMyDataItemOrDescendent(item) || IsMyDataEntitled();
        }

        // MyData.
        private bool IsMyDataHub(IHubDetails hub)
        {
            var myDataHub = GetMyDataHub();
            if (myDataHub == null) return false;

            // Hubs are matched by id; with no MyData hub nothing matches.
            return myDataHub.Id == hub.Id;
        }

        private Item GetMyDataProjectOrganizedItem()
        {
            var hubItem = GetMyDataProjectHubItem();
            if (hubItem == null) return null;

            var name = Constants.SpecialFolders.MyDataFolderName;
            // Copies the Drive Project item but renames it and gives it the single-segment MyData
            // path, so it appears as the MyData root.
            var item = new Item(hubItem.Item) { Name = name, RelativePath = new RelativePath(name) };
            return item;
        }

        private HubItem GetMyDataProjectHubItem()
        {
            var hubDataSource = GetMyDataHubDataSource();
            if (hubDataSource == null) return null;

            return GetDriveProjectHubItem(hubDataSource);
        }

        private IHubDataSource GetMyDataHubDataSource()
        {
            var hub = GetMyDataHub();
            if (hub == null) return null;

            return GetHubDataSourceForHub(hub);
        }

        private IHubDetails GetMyDataHub()
        {
            var hubs = GetHubs();
            var userInfo = GetUserInfoFromCache();
            // SingleOrDefault throws if the user owns more than one hub. A null user info matches
            // nothing, because only hubs with a non-empty owner id can match and that is compared
            // with null.
            return hubs.SingleOrDefault(x => IsMyDataHubDetail(x, userInfo));
        }

        private static bool IsMyDataHubDetail(IHubDetails hubDetails, UserInfo loggedInUserInfo)
        {
            var hubOwnerId = hubDetails.OwnerId;
            // Hubs without an owner id are never MyData.
            if (string.IsNullOrEmpty(hubOwnerId)) return false;

            return string.Equals(hubOwnerId, loggedInUserInfo?.Id, StringComparison.Ordinal);
        }

        private HubItem ConvertOrganizedItemToHubItem_WithinMyData(Item organizedItemToConvert, RelativePath pathUnderMyData)
        {
            var hubDataSource = GetMyDataHubDataSource();
            if (hubDataSource == null) return null;

            // Re-roots the path under the Drive Project. Example: remaining "a\b.dwg" becomes
            // "Drive Project\a\b.dwg"; for the MyData item itself the remainder is empty, so the
            // path becomes the project path.
            organizedItemToConvert.RelativePath = AddPrefixToPath(pathUnderMyData, ADriveProjectName);
            if (string.IsNullOrEmpty(pathUnderMyData.Value)) // If the user clicks on the MyData item, we return the Project Item instead...
            {
                organizedItemToConvert.Name = ADriveProjectName;
            }
            return CreateHubItem(organizedItemToConvert, hubDataSource);
        }

        private static bool IsMyDataFolder(RelativePath path)
        {
            var s = path.Value;
            return AreStringsEqual(Constants.SpecialFolders.MyDataFolderName, s);
        }

        private static bool IsMyDataItem(Item item)
        {
            return IsMyDataFolder(item.RelativePath);
        }

        private bool IsMyDataItemOrDescendent(Item item)
        {
            var isMyData = IsMyDataItem(item);
            // Descent is judged against the placeholder's path, which equals the MyData folder
            // name.
            var isDescendentOf = item.RelativePath.IsDescendentOf(_myDataItem.RelativePath);
            return isMyData || isDescendentOf;
        }

        private bool IsSpecialMyDataFolder(RelativePath path)
        {
            // A MyData path is special only while no Drive Project item exists in the MyData hub.
            if (!IsMyDataFolder(path)) return false;

            // First hub is special project...
            var hubItem = GetMyDataProjectHubItem();
            return hubItem == null;
        }

        private bool IsSpecialMyDataItem(Item item)
        {
            // The placeholder is recognised by its id first, so it counts as special even if a
            // project has appeared since.
            if (AreStringsEqual(item.Id, MyDataSpecialFolderId)) return true;
            if (!IsMyDataItem(item)) return false;

            // First hub is special project...
            var hubItem = GetMyDataProjectHubItem();
            return hubItem == null;
        }

        private Command[] GetSpecialFolderWhitespaceCommands_MyData()
        {
            return new Command[] { _a360GoToRootCommand};
        }

        private Command[] GetEntitlementExpiredWhitespaceCommands()
        {
            return new Command[] { _expiredViewOnlineCommand };
        }

        // SharedWithMe...

        private bool IsSharedWithMeHub(IHubDetails hub)
        {
            // Any hub that is not the user's own is treated as a shared hub.
            return !IsMyDataHub(hub);
        }

        /// <summary>
        /// Weak table keyed by hub details; only the presence of a key is recorded, and entries go
        /// away with the hub object.
        /// </summary>
        private readonly ConditionalWeakTable<IHubDetails, object> _sharedWithMeHubDetailsInvalidChars =
            new ConditionalWeakTable<IHubDetails, object>();

        private string GetOrganizedSharedWithMeProjectName(IHubDetails hub)
        {
            var owner = hub.Owner;
            // Formats "First Last" with invariant culture; a missing owner or missing names leave
            // just the separating space. The helper returns a folder-safe name and reports whether
            // any part was valid.
            var name = ItemFactory.FixInvalidFolderName(
                string.Format(CultureInfo.InvariantCulture, "{0} {1}", owner?.FirstName, owner?.LastName), out var isNameAnyValid);

            if (!isNameAnyValid)
            {
                // Hubs whose owner name yielded no valid characters are marked here.
                _sharedWithMeHubDetailsInvalidChars.GetOrCreateValue(hub);
            }

            return name;
        }


        private string GetOrganizationPrefixForHub_SharedWithMe(IHubDetails hub)
        {
            var name = GetOrganizedSharedWithMeProjectName(hub);
            // Path.Combine inserts the platform separator, giving "<SharedWithMe>\<owner name>".
            return Path.Combine(Constants.SpecialFolders.SharedWithMeFolderName, name);
        }

        private Item[] GetSharedWithMeProjectsOrganizedItems()
        {
            return GetSharedWithMeProjectsOrganizedItemsWithPrivateFolderSharing();
        }

        private Item[] GetSharedWithMeProjectsOrganizedItemsWithPrivateFolderSharing()
        {
            // Each folder share's relative path is nested under the SharedWithMe folder; a cache
            // built before login throws here.
            return SharedFolderCache.GetFolderShares().Select(folderShare =>
            {
                var path = new RelativePath(Path.Combine((string)_sharedWithMeItem.RelativePath, (string)folderShare.RelativePath));
                return new Item(folderShare) { RelativePath = path };
            }).ToArray();
        }

        private HubItem ConvertOrganizedItemToHubItem_WithinPrivateFolderShare(Item organizedItemToConvert, RelativePath pathUnderSharedWithMe,
            CancellationToken cancellationToken)
        {
            // e.g. organizedItemToConvert.RelativePath == "dxf purple box.fld"...
            var parsedPath = RemoveTopLevelFolderFromPath(pathUnderSharedWithMe);
            // The first segment below SharedWithMe is the share's folder name, which keys the
            // cache lookup.
            var folderName = parsedPath.TopLevelFolder.Value;

            // The lookup can block and honours the caller's cancellation token; an unknown share
            // gives null.
            var hubItem = SharedFolderCache.GetSharedFolderHub(folderName, cancellationToken);
            if (hubItem == null) return null;

            RelativePath pathUnderPrivateFolderHubProjectRoot = parsedPath.RemainingPath;
            // The path below the share is re-rooted under the share hub's Drive Project, as for
            // MyData.
            organizedItemToConvert.RelativePath = AddPrefixToPath(pathUnderPrivateFolderHubProjectRoot, (string)new RelativePath(ADriveProjectName));
            return CreateHubItem(organizedItemToConvert, hubItem.HubDatasource);
        }

        private static Item CreateSharedWithMeOrganizedSpecialFolderItem()
        {
            var item = CreateRootSpecialFolderItem(SharedWithMeSpecialFolderId, Constants.SpecialFolders.SharedWithMeFolderName);
            // The icon is loaded from the Resources folder beside the executing assembly.
            item.IconFile = IconFile.FromFile(Path.Combine(Autodesk.Common.IO.Directory.AssemblyDirectory, @"Resources\Shared With Me.ico"));
            return item;
        }

        private static bool IsSharedWithMeOrganizedSpecialFolderItem(Item item)
        {
            return IsSharedWithMeOrganizedSpecialFolderItem(item.RelativePath);
        }

        private static bool IsSharedWithMeOrganizedSpecialFolderItem(RelativePath path)
        {
            var s = path.Value;
            return AreStringsEqual(Constants.SpecialFolders.SharedWithMeFolderName, s);
        }

        // Commands...
        private GoToDriveWebCommand CreateGoToDriveWebCommand(string displayName = null)
        {
            var a360ServerSettings = Settings;
            var uriPrefix = a360ServerSettings.AutodeskDriveBrowserUriPrefix;
            a360ServerSettings.A360BrowserUri.GetNonNullOrThrow("A360BrowserUri", nameof(CreateGoToDriveWebCommand));
            // The URI is built with an empty activity, so it opens the drive's web root.
            var a360UriWithoutActivity = AdjustA360Uri(a360ServerSettings.A360BrowserUri, uriPrefix, "");

            // A null or whitespace display name keeps the command's default label.
            return string.IsNullOrWhiteSpace(displayName)
                ? new GoToDriveWebCommand(a360UriWithoutActivity)
                : new GoToDriveWebCommand(a360UriWithoutActivity, displayName);
        }

        private static IEnumerable<Command> ReplaceCommand(IEnumerable<Command> commands, string commandId, Command replacement)
        {
            var commandArray = commands.ToArray();
            // Ids match case-insensitively, and only the first match is replaced.
            var commandPos = Array.FindIndex(commandArray, x => x.Id.Equals(commandId, StringComparison.OrdinalIgnoreCase));

            // Returning the original sequence avoids a copy; otherwise the array copy with the
            // swap is returned.
            if (commandPos == -1) return commands; // Not found found, return the unmodified collection.

            commandArray[commandPos] = replacement;
            return commandArray;
        }

        private HubItem GetDriveProjectHubItem(IHubDataSource hubDataSource)
        {
            if (hubDataSource == null) return null;

            var hubItems = hubDataSource.GetRootProjectItems();
            // Looks for the root project named Drive Project; a hub with no items or no such item
            // gives null.
            var hubItem = Array.Find(hubItems, i => AreStringsEqual(i.Name, ADriveProjectName));

            // There will always be one item on Private DriveHub...
            if (hubItems.Length == 0 || hubItem == null) return null;

            // We user the entitlement detail to set the Create status for non-entitled users...
            if (!((IDriveHubDetails)hubDataSource.HubDetails).IsEntitled)
            {
                // Mutates the found item so nothing can be created in a hub without entitlement.
                hubItem.CanCreate = false; // Entitlement to Hub gating...
            }

            return new HubItem { Item = hubItem, HubDatasource = hubDataSource };
        }

        private static Item CreateSpecialFolderItem(string id, string name, string path)
        {
            // Special folders are fixed: they cannot be deleted, moved, renamed or created into,
            // and their timestamps are the creation time.
            var item = new Item(id, name, new RelativePath(path), DateTime.Now, DateTime.Now, isFolder: true)
            {
                CanDelete = false,
                CanMove = false,
                CanRename = false,
                CanCreate = false
            };

            return item;
        }

        private static Item CreateRootSpecialFolderItem(string id, string name)
        {
            // A root special folder's path is just its own name.
            return CreateSpecialFolderItem(id, name, name);
        }

        /// <summary>
        /// Exposes the protected hooks to tests, supplying a new ExecutionContext and an
        /// uncancelled token where the real overrides need them.
        /// </summary>
        internal sealed class UnitTestWrapper
        {
            public ADriveDataSource ADriveDataSource { get; }

            public UnitTestWrapper(ADriveDataSource adriveDataSource)
            {
                ADriveDataSource = adriveDataSource ?? throw new ArgumentNullException(nameof(adriveDataSource));
            }

            public Item[] GetRootItems() => ADriveDataSource.GetRootItems();

            public bool IsSpecialFolder(Item item) => ADriveDataSource.IsSpecialFolder(item);

            public Item GetSpecialFolder(RelativePath path) => ADriveDataSource.GetSpecialFolder(path);

            public Item[] GetSpecialFolderContents(Item parentItem) => ADriveDataSource.GetSpecialFolderContents(parentItem);

            public string GetOrganizationPrefixForHub(IHubDetails hub) => ADriveDataSource.GetOrganizationPrefixForHub(hub);

            public IDictionary<RelativePath, string> GetOverridePathPrefixForRelatedData(IEnumerable<RelativePath> paths) =>
                ADriveDataSource.GetOverridePathPrefixForRelatedData(paths);

            public FilePath GetOrCreateInventorProjectFile(HubItem hubItem) =>
                ADriveDataSource.GetOrCreateInventorProjectFile(new ExecutionContext(), hubItem);

            public HubItem ConvertOrganizedItemToHubItem(Item organizedItemToConvert) =>
                ADriveDataSource.ConvertOrganizedItemToHubItem(organizedItemToConvert, default);

            public RelativePath ConvertHubPathToOrganizedPath(RelativePath hubPath, string organizationPrefix) =>
                ADriveDataSource.ConvertHubPathToOrganizedPath(hubPath, organizationPrefix);

            public IEnumerable<Command> AdjustCommands(ExecutionContext executionContext, CommandContext selectionContext,
                Item containerItem, HubItem containerHubItem, ItemOrganizer organizer, IEnumerable<Command> currentCommands) =>
                   ADriveDataSource.AdjustCommands(executionContext, selectionContext, containerItem, containerHubItem, organizer, currentCommands);

            public CommandResult ExecuteCommand(ExecutionContext executionContext, string commandId, CommandContext selectionContext, ItemOrganizer organizer) =>
                ADriveDataSource.ExecuteCommand(executionContext, commandId, selectionContext, organizer);
        }
    }
}
