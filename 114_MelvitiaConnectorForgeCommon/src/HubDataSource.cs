/*
 * Exposes one hub of a WIP data-management service as a drive data source. Folders, files and
 * projects are fetched over WIP connections and turned into DriveDataSource items through
 * ItemFactory, with URN strings as ids and Windows-style relative paths. Initialize must run
 * before most calls, because it sets the root item, settings and command helper that later methods
 * read. The WIP, A360 and derivative connections are fetched lazily from the single sign-on
 * service and cached, and the project name manager built from the first two maps between project
 * names and URNs for path conversion. Browsing, lookup, folder creation, upload, download, move,
 * rename, delete, references, thumbnails and commands each get a connection, call the service with
 * the shutdown token and map the result back to items.
 */
using Autodesk.Common.Globalize;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.DesktopConnector.DataSources.API.Common;
using Autodesk.DesktopConnector.DataSources.API.CoreServices;
using Autodesk.DesktopConnector.DataSources.API.CoreServices.SingleSignOn;
using Autodesk.DesktopConnector.DataSources.API.Providers;
using Autodesk.DM.Wip;
using Autodesk.DM.Wip.Operations;
using Autodesk.Extensions;
using Autodesk.WipDm.Client.Entities;
using Melvitia.Connector.Forge.Common.Authentication;
using Melvitia.Connector.Forge.Common.Commands;
using Melvitia.Connector.Forge.Common.Connections;
using Melvitia.Connector.Forge.Common.Connections.A360;
using Melvitia.Connector.Forge.Common.Exceptions;
using Melvitia.Connector.Forge.Common.Extensions;
using Melvitia.Connector.Forge.Common.FileTransfer;
using Melvitia.Connector.Forge.Common.Fusion;
using Melvitia.Connector.Forge.Common.OSS;
using Melvitia.Connector.Forge.Common.Paths;
using Melvitia.Connector.Forge.Common.Properties;
using Melvitia.Connector.Forge.Common.Settings;
using Melvitia.Derivative;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ExecutionContext = Autodesk.DesktopConnector.DataSources.API.Common.ExecutionContext;
using DriveDataSource = Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;

namespace Melvitia.Connector.Forge.Common
{
    /// <summary>
    /// Implements IHubDataSource for one hub. The virtual members
    /// (ShouldChildrenBeRetrievedThroughA360, ShouldAllowNewFolderCommand,
    /// DoesDataBelongToThisHubDataSourceForGetItemFromData, IsRootFileAllowed, GetChildren,
    /// GetCommands, ExecuteCommand) let subclasses change browsing, command and upload rules
    /// without changing the service calls.
    /// </summary>
    public class HubDataSource : IHubDataSource, IDisposable
    {
        /// <summary>
        /// Static, so one value is shared by all instances in the process; it starts as an empty
        /// string.
        /// </summary>
        public static string ServiceCallLoggingCategory { get; set; } = string.Empty;

        /// <summary>
        /// Static lock, so GetOrCreateFolder serializes its project lookup and folder-path creation
        /// across every HubDataSource in the process, not just this instance.
        /// </summary>
        private static readonly object _addFolderLock = new object();
        /// <summary>
        /// Passed to every AuthenticationUtil connection lookup; the shorter public constructor
        /// supplies an empty string.
        /// </summary>
        private readonly string _requestIdPrefix;
        private readonly IFileTransfererFactory _fileTransferFactory;
        /// <summary>
        /// Passed to ItemFactory and UploadHelper wherever folder items are built here.
        /// </summary>
        private readonly bool _canDeleteFolders;

        /// <summary>
        /// One shared response with NotSupported status, returned by GetItemFromData for every data
        /// string that fails parsing or the ownership check.
        /// </summary>
        private readonly DriveDataSource.GetItemFromDataResponse NotSupportedGetItemFromDataResponse = new DriveDataSource.GetItemFromDataResponse(DriveDataSource.GetItemFromDataResponse.DataFormatStatus.NotSupported);

        /// <summary>
        /// Created in Initialize; GetCommands, ExecuteCommand and Dispose use it, so they rely on
        /// Initialize having run first.
        /// </summary>
        private CommandHelper _commandHelper;
        /// <summary>
        /// Connection caches: each stays null until its Get...Connection call finds an existing
        /// connection, and the same object is then reused for the life of this instance.
        /// </summary>
        private IWipConnection _wipConnection = null;
        private IA360Connection _a360Connection = null;
        private IDerivativeConnection _derivativeConnection = null;
        /// <summary>
        /// Set by Initialize or the internal Settings setter, and read without null checks by
        /// connection lookup, transfers, commands and URI comparisons.
        /// </summary>
        private IServerSettings _settings;
        /// <summary>
        /// Built lazily by GetProjectNameManager, or injected through SetProjectManager or the
        /// testing constructor.
        /// </summary>
        private IProjectNameManager _projectNameManager;

        /// <summary>
        /// GetCommands swaps this id in for Open when a selected item lies on a Fusion path, and
        /// ExecuteCommand handles it directly instead of passing it to the command helper.
        /// </summary>
        public const string OPEN_IN_FUSION_CMD_ID = "Fusion.FusionOpen";

        /// <summary>
        /// Holds a fixed value from the constructor until Initialize replaces it with the caller's
        /// root id.
        /// </summary>
        private string _rootId;
        /// <summary>
        /// Static logger set by InitializeLogger and read by the static LogServiceCalls callback.
        /// </summary>
        private static ILogger _iLogger = null;
        /// <summary>
        /// Template for the root item, built in Initialize; GetRoot hands out new items based on it
        /// with hub state merged in.
        /// </summary>
        private DriveDataSource.Item _root = null;
        private bool _disposed = false;

        /// <summary>
        /// Platform command ids that GetCommands matches in order to rewrite or filter the command
        /// list.
        /// </summary>
        public static class CommandIds
        {
            public const string Open = "Platform.Open";
            public const string NewFolder = "Platform.NewFolder";
            public const string Delete = "Platform.Delete";
        }

        /// <summary>
        /// Only stores dependencies; no connection is opened here. Settings, the command helper and
        /// the root item stay unset until Initialize, and connections stay unset until the first
        /// Get...Connection call.
        /// </summary>
        public HubDataSource(ICoreServices coreServices, string requestIdPrefix, IHubDetails hub, string organizationPrefix, IFileTransfererFactory fileTransferFactory, CancellationToken shutdownCancellationToken, bool canDeleteFolders)
        {
            _requestIdPrefix = requestIdPrefix;
            _fileTransferFactory = fileTransferFactory;
            _canDeleteFolders = canDeleteFolders;
            _rootId = "DummyRoot";
            CoreServices = coreServices;
            ShutdownCancellationToken = shutdownCancellationToken;
            OrganizationPrefix = organizationPrefix;
            HubDetails = hub;
        }

        internal ICoreServices CoreServices { get; private set; }

        protected CancellationToken ShutdownCancellationToken { get; }

        /// <summary>
        /// Same as the main constructor, with an empty request-id prefix.
        /// </summary>
        public HubDataSource(ICoreServices coreServices, IHubDetails hub, string organizationPrefix, IFileTransfererFactory fileTransferFactory, CancellationToken shutdownCancellationToken, bool canDeleteFolders)
            : this(coreServices, string.Empty, hub, organizationPrefix, fileTransferFactory, shutdownCancellationToken, canDeleteFolders)
        {
        }

        // This constructor is for testing only.
        internal HubDataSource(IProjectNameManager projectNameManager, IWipConnection wipConnection, ICoreServices coreServices, string requestIdPrefix, IHubDetails hub, string organizationPrefix, IFileTransfererFactory fileTransferFactory, CancellationToken shutdownCancellationToken, bool canDeleteFolders)
            : this(coreServices, requestIdPrefix, hub, organizationPrefix, fileTransferFactory, shutdownCancellationToken, canDeleteFolders)
        {
            // Pre-seeding these fields makes GetWipConnection and GetProjectNameManager return the
            // injected objects without asking the sign-on service.
            _wipConnection = wipConnection;
            _projectNameManager = projectNameManager;
        }

        public string OrganizationPrefix { get; }

        public string RootId
        {
            get { return _rootId; }
        }

        public IServerSettings Settings
        {
            get { return _settings; }
            internal set { _settings = value; }
        }

        public IHubDetails HubDetails { get; }

        /// <summary>
        /// Static, so it configures service-call logging for every instance. When logger is null no
        /// callback is registered, but the failure override and the environment are still passed to
        /// Logger.Initialize.
        /// </summary>
        internal static void InitializeLogger(ILogger logger, ServiceNames? forceServiceFailures, string fusionDriveEnvironment)
        {
            _iLogger = logger;
            Action<string, ServiceNames?, TraceEventType, IDictionary<string, string>> logCallback = null;

            if (_iLogger != null)
            {
                logCallback = new Action<string, ServiceNames?, TraceEventType, IDictionary<string, string>>(LogServiceCalls);
            }

            Logger.Initialize(logCallback, forceServiceFailures, fusionDriveEnvironment);
        }

        /// <summary>
        /// Must run before most other members: it sets the root id, settings, command helper and
        /// instance name, logs the endpoint settings, and builds the root template.
        /// </summary>
        public void Initialize(ExecutionContext executionContext, string rootId, IServerSettings settings, string dataSourceInstanceName)
        {
            _rootId = rootId;
            _commandHelper = new CommandHelper();
            _settings = settings;
            DataSourceInstanceName = dataSourceInstanceName;

            // Logs every configured endpoint in one information entry; settings must be non-null
            // here, because its members are dereferenced without checks.
            CoreServices?.Logger?.Log(
                LogType.Information,
                new[]
                {
                    new KeyValuePair<string, string>("FusionDriveEnvironment", settings.FusionDriveEnvironment.ToString()),
                    new KeyValuePair<string, string>("Environment", settings.Environment.ToString()),
                    new KeyValuePair<string, string>("A360Uri", settings.A360Uri.ToString()),
                    new KeyValuePair<string, string>("ApigeeUri", settings.ApigeeUri),
                    new KeyValuePair<string, string>("FusionHubURI", settings.FusionHubUri),
                    new KeyValuePair<string, string>("DriveMicroserviceURI", settings.DriveMicroserviceUri),
                    new KeyValuePair<string, string>("OSSURI", settings.OssUri),
                    new KeyValuePair<string, string>("DirectS3ApiBase", settings.DirectS3ApiBase),
                    new KeyValuePair<string, string>("DirectS3ApiPath", settings.DirectS3ApiPath),
                    new KeyValuePair<string, string>("OxygenUri", settings.OxygenUri),
                    new KeyValuePair<string, string>("WipURI", settings.WipUri.ToString()),
                },
                "HubDataSource initialized",
                dataSourceInstanceName);

            // The root has an empty relative path and current timestamps, and forbids delete,
            // move, rename and create. GetChildren, GetThumbnailAsync and
            // ShouldAllowNewFolderCommand recognize it by its id.
            _root = new DriveDataSource.Item(
                _rootId,
                dataSourceInstanceName,
                new RelativePath(string.Empty),
                DateTime.Now,
                DateTime.Now,
                true)
            {
                CanDelete = false,
                CanMove = false,
                CanRename = false,
                CanCreate = false
            };
        }

        public string DataSourceInstanceName { get; set; }

        public DriveDataSource.Item GetRoot()
        {
            // Works on a new Item built from the template; State is reassigned on that new item
            // only, so the State property of _root is not replaced between calls.
            DriveDataSource.Item item = new DriveDataSource.Item(_root);

            List<StringProperty> items = ItemFactory.GetHubItemState(this.HubDetails, item.State);
            // Union merges the hub state into any existing root state and drops equal entries;
            // when the root has no state, the hub list is used as it is.
            item.State = item.State != null ? item.State.Union(items) : items;
            return item;
        }

        internal void SetRootForTestingOnly(DriveDataSource.Item root)
        {
            _root = root;
        }

        /// <summary>
        /// Returns the cached connection, or asks AuthenticationUtil for an existing one. A null
        /// result throws AuthenticationFailedException and is not cached, so the next call tries
        /// the lookup again.
        /// </summary>
        public IWipConnection GetWipConnection()
        {
            if (_wipConnection == null)
            {
                _wipConnection = AuthenticationUtil.GetExistingWipConnection(_settings, CoreServices.SingleSignOnService, _requestIdPrefix);
            }

            if (_wipConnection == null)
            {
                throw new DriveDataSource.AuthenticationFailedException();
            }

            return _wipConnection;
        }

        /// <summary>
        /// Same lazy pattern as GetWipConnection, for the derivative service used by thumbnails and
        /// translation.
        /// </summary>
        internal IDerivativeConnection GetDerivativeConnection(ExecutionContext executionContext)
        {
            if (_derivativeConnection is null)
            {
                _derivativeConnection = AuthenticationUtil.GetExistingDerivativeConnection(_settings, CoreServices.SingleSignOnService, _requestIdPrefix);
            }

            if (_derivativeConnection is null)
            {
                throw new DriveDataSource.AuthenticationFailedException();
            }

            return _derivativeConnection;
        }

        /// <summary>
        /// Same lazy pattern, for the A360 connection that GetProjectNameManager needs alongside
        /// the WIP connection.
        /// </summary>
        internal IA360Connection GetA360Connection()
        {
            if (_a360Connection == null)
            {
                _a360Connection = AuthenticationUtil.GetExistingA360Connection(_settings, CoreServices.SingleSignOnService, _requestIdPrefix);
            }

            if (_a360Connection == null)
            {
                throw new DriveDataSource.AuthenticationFailedException();
            }

            return _a360Connection;
        }

        /// <summary>
        /// Static callback that Logger.Initialize invokes for each service call. It logs at trace
        /// level under the ServerCall tag with the template {ServiceName}.{Operation}; a null
        /// service name renders as an empty string, because Nullable ToString returns empty when
        /// there is no value.
        /// </summary>
        private static void LogServiceCalls(
                    string operation,
                    ServiceNames? serviceName,
                    TraceEventType eventType,
                    IDictionary<string, string> propertyBag)
        {
            // A null property bag becomes an empty one, so the log call always gets an array.
            if (propertyBag is null)
            {
                propertyBag = new Dictionary<string, string>();
            }

            // Copies the bag into an array of pairs, which is the shape the logger call takes.
            var values = propertyBag
                .Select(p => new KeyValuePair<string, string>(p.Key, p.Value))
                .ToArray();

            _iLogger?.Log(
                LogType.Trace,
                new[] { "ServerCall" },
                values,
                "{ServiceName}.{Operation}",
                serviceName.ToString(),
                operation);
        }

        /// <summary>
        /// Replaces any cached manager; all later path and project lookups use the one passed here.
        /// </summary>
        public void SetProjectManager(IProjectNameManager projectManager)
        {
            _projectNameManager = projectManager;
        }

        /// <summary>
        /// Built on first use from both the WIP and A360 connections plus the hub id, so it throws
        /// AuthenticationFailedException if either connection is missing; once built, it is cached.
        /// </summary>
        private IProjectNameManager GetProjectNameManager()
        {
            if (_projectNameManager == null)
            {
                var wipConn = GetWipConnection();
                var a360Conn = GetA360Connection();
                _projectNameManager = new ProjectNameManager(wipConn, a360Conn, HubDetails.Id);
            }

            return _projectNameManager;
        }

        /// <summary>
        /// Reads the SourceObjectType state and parses it by enum member name, matching case.
        /// "FOLDER" gives ItemTypes.FOLDER, while "folder" or an unknown word makes Enum.Parse
        /// throw ArgumentException. A null item or a missing value throws ForgeCommonException
        /// instead.
        /// </summary>
        private static ItemTypes GetItemType(DriveDataSource.Item item)
        {
            var itemType = item?.GetSingleStateValue("SourceObjectType");
            if (!string.IsNullOrEmpty(itemType))
            {
                return (ItemTypes)Enum.Parse(typeof(ItemTypes), itemType);
            }

            throw new ForgeCommonException("Unknown item type");
        }

        /// <summary>
        /// Public entry without logging; the private overload appends one line per shown project
        /// when it is given a StringBuilder.
        /// </summary>
        public DriveDataSource.Item[] GetRootProjectItems()
        {
            return GetRootProjectItems(null);
        }

        /// <summary>
        /// Lists the hub's root projects and keys them by name ignoring case, so names that differ
        /// only in case collapse to one entry.
        /// </summary>
        private DriveDataSource.Item[] GetRootProjectItems(StringBuilder logInfo)
        {
            IProjectNameManager projectNameManager = GetProjectNameManager();
            List<DriveDataSource.Item> allProjects = new List<DriveDataSource.Item>(projectNameManager.GetRootProjects(ShutdownCancellationToken));

            Dictionary<string, DriveDataSource.Item> projects = new Dictionary<string, DriveDataSource.Item>(StringComparer.OrdinalIgnoreCase);
            foreach (var project in allProjects)
            {
                // Projects whose names contain characters invalid in file names are logged and
                // dropped, not renamed.
                if (project.Name.ContainsInvalidFileNameCharacters())
                {
                    CoreServices?.Logger?.Log(LogType.Warning, "Project Name ({FolderName}) contains invalid characters and will not be shown.", project.Name);
                    continue;
                }

                logInfo?.AppendLine($"\tProject: {project.Name}, Id: {project.Id}");
                // On a name clash the entry is replaced by an invalid duplicate marker built from
                // the later project. For example, projects "Alpha" and "alpha" give one marker
                // item, not two, and a third clash replaces the marker again.
                if (!projects.ContainsKey(project.Name))
                {
                    projects[project.Name] = project;
                }
                else
                {
                    projects[project.Name] = ItemFactory.GenerateInvalidDuplicateProjectItem(project, project.Name);
                }
            }

            return projects.Values.ToArray();
        }

        /// <summary>
        /// Default: only the root's children come from the project list; the ids must match
        /// exactly, case included.
        /// </summary>
        protected virtual bool ShouldChildrenBeRetrievedThroughA360(DriveDataSource.Item parentItem)
        {
            return parentItem.Id == _root.Id;
        }

        /// <summary>
        /// Default: New Folder is allowed anywhere except the root, comparing ids ignoring case. A
        /// null item gives a null id, which does not equal _rootId, so the command is allowed.
        /// </summary>
        protected virtual bool ShouldAllowNewFolderCommand(DriveDataSource.Item item)
        {
            var itemId = item?.Id;
            return !_rootId.Equals(itemId, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns projects for the root and, for any other folder, its WIP contents as items keyed
        /// by name ignoring case. Folders and files share one dictionary, so a file and a folder
        /// with the same name become a duplicate marker. The WIP connection is fetched first, so a
        /// user who is not signed in fails even when listing the root.
        /// </summary>
        public virtual DriveDataSource.Item[] GetChildren(ExecutionContext executionContext, DriveDataSource.Item parentItem, bool containersOnly)
        {
            StringBuilder logInfo = new StringBuilder();

            Dictionary<string, DriveDataSource.Item> viableChildren = new Dictionary<string, DriveDataSource.Item>(StringComparer.OrdinalIgnoreCase);

            IWipConnection wipConn = GetWipConnection();
            if (ShouldChildrenBeRetrievedThroughA360(parentItem))
            {
                List<DriveDataSource.Item> allChildren = new List<DriveDataSource.Item>();
                allChildren.AddRange(GetRootProjectItems(logInfo));
                return allChildren.ToArray();
            }

            // A non-root parent must carry a URN id, because the id is parsed and sent to WIP.
            if (string.IsNullOrEmpty(parentItem.Id))
            {
                throw new ForgeCommonException("Item.Id is null or empty");
            }

            var wipFolderContents = wipConn.GetFolderContents(Urn.FromString(parentItem.Id), containersOnly, executionContext.GetRequestId(), ShutdownCancellationToken);
            // Child paths are built from the parent path with backslashes trimmed at both ends:
            // "\Proj\Docs\" becomes "Proj\Docs", and a subfolder B gets "Proj\Docs\B".
            var itemPath = parentItem.RelativePath.Value.Trim('\\');

            try
            {
                // A null response, or a null folder or file list, just leaves that part empty. The
                // catch below logs any failure with the parent's name before the exception
                // propagates.
                if (wipFolderContents is object)
                {
                    if (wipFolderContents.Folders is object)
                    {
                        foreach (var folder in wipFolderContents.Folders)
                        {
                            // Folders with invalid names are logged and skipped entirely.
                            if (folder.Name.ContainsInvalidFileNameCharacters())
                            {
                                CoreServices?.Logger?.Log(LogType.Warning, "Folder Name ({FolderName}) contains invalid characters and will not be shown.", folder.Name);
                                continue;
                            }

                            var childPath = Path.Combine(itemPath, folder.Name);
                            var folderItem = ItemFactory.CreateItem(folder, childPath, _canDeleteFolders);

                            if (!viableChildren.ContainsKey(folderItem.Name))
                            {
                                viableChildren[folderItem.Name] = folderItem;
                            }
                            else
                            {
                                viableChildren[folderItem.Name] = ItemFactory.GenerateInvalidDuplicateFolderItem(folderItem, folderItem.Name);
                            }
                        }
                    }

                    // Files are added only when containersOnly is false.
                    if (containersOnly == false)
                    {
                        if (wipFolderContents.VersionedFiles is object)
                        {
                            foreach (var version in wipFolderContents.VersionedFiles)
                            {
                                // Unlike folders, files with invalid names are kept: the warning
                                // is logged and the invalid characters are removed from the child
                                // path built below.
                                if (version.VersionedFile.Name.ContainsInvalidFileNameCharacters())
                                {
                                    CoreServices?.Logger?.Log(LogType.Warning, "File Name ({FileName}) contains invalid characters.", version.VersionedFile.Name);
                                }

                                var childPath = Path.Combine(itemPath, version.VersionedFile.Name.RemoveInvalidFileNameCharacters());
                                var fileItem = ItemFactory.CreateItem(version, childPath);

                                // The title is only checked and logged; it affects neither the
                                // path nor the dictionary key.
                                if (version.VersionedFile.Title.ContainsInvalidFileNameCharacters())
                                {
                                    CoreServices?.Logger?.Log(LogType.Warning, "Fusion File Name ({FileName}) contains invalid characters.", version.VersionedFile.Title);
                                }

                                // A clash with an earlier file or folder replaces the entry with
                                // an invalid duplicate file marker.
                                if (!viableChildren.ContainsKey(fileItem.Name))
                                {
                                    viableChildren[fileItem.Name] = fileItem;
                                }
                                else
                                {
                                    viableChildren[fileItem.Name] = ItemFactory.GenerateInvalidDuplicateFileItem(fileItem, fileItem.Name);
                                }
                            }
                        }

                        // Static files are counted in the log but are never returned as children.
                        if (wipFolderContents.StaticFiles != null && wipFolderContents.StaticFiles.Any())
                        {
                            CoreServices?.Logger?.Log(
                                LogType.Information,
                                "{Count} static files found in folder {FolderPath}.",
                                wipFolderContents.StaticFiles.Count(),
                                parentItem.RelativePath);
                        }
                    }
                }

                return viableChildren.Values.ToArray();
            }
            catch (Exception ex) when (LogException(ex, "Error getting children for {FolderName}", parentItem.Name))
            {
                throw;
            }
        }

        /// <summary>
        /// Used as an exception filter, so it logs at error level with the template and values
        /// before any unwinding, while the throwing frames are still on the stack.
        /// </summary>
        private bool LogException(Exception ex, string message, params object[] values)
        {
            CoreServices?.Logger?.Log(LogType.Error, null, null, ex, message, values);
            return false; // exception filter evaluates to false so the exception will appear to continue unwinding from the filter site
        }

        /// <summary>
        /// Looks up the version and lineage for the item's own id, so item.Id must be a version URN
        /// string.
        /// </summary>
        internal static VersionAndLineage GetVersionedFileAndLineage(ExecutionContext executionContext, IWipConnection wipConn, DriveDataSource.Item item, CancellationToken cancellationToken)
        {
            return GetVersionFileByUrn(executionContext, wipConn, Urn.FromString(item.Id), cancellationToken);
        }

        /// <summary>
        /// Check.IsNotNull guards the urn before the WIP call. GetItemByUrn checks the result for
        /// null, while Download passes it straight on.
        /// </summary>
        internal static VersionAndLineage GetVersionFileByUrn(ExecutionContext executionContext, IWipConnection wipConn, Urn verUrn, CancellationToken cancellationToken)
        {
            Check.IsNotNull(verUrn, nameof(verUrn));
            return wipConn.GetVersionedFile(verUrn, executionContext.GetRequestId(), cancellationToken);
        }

        /// <summary>
        /// Public form that resolves the file through GetItemByUrn; the internal overload takes the
        /// resolver as a delegate so it can be replaced.
        /// </summary>
        public DriveDataSource.GetItemFromDataResponse GetItemFromData(ExecutionContext executionContext, string data)
        {
            return GetItemFromData(executionContext, data, GetItemByUrn);
        }

        /// <summary>
        /// Parse failures and ownership failures give the shared NotSupported response. Data that
        /// parses but belongs to another user or hub gives a response wrapping a null item instead,
        /// and the resolver is invoked only when the check passes.
        /// </summary>
        internal DriveDataSource.GetItemFromDataResponse GetItemFromData(ExecutionContext executionContext, string data, Func<ExecutionContext, Urn, CancellationToken, DriveDataSource.Item> itemByUrn)
        {
            WipData wipData = WipData.Parse(data);
            if (!wipData.IsDataFormatValid)
            {
                return this.NotSupportedGetItemFromDataResponse;
            }

            if (!DoesDataBelongToThisHubDataSourceForGetItemFromData(executionContext, wipData))
            {
                return this.NotSupportedGetItemFromDataResponse;
            }

            bool isDataForCurrentUserAndHub = IsDataValidForCurrentUserAndHub(CoreServices.SingleSignOnService, wipData.HubUri, wipData.UserId, Settings);
            Urn fileUrn = Urn.FromString(wipData.FileUrn);
            // The resolver gets the shutdown token, not a per-call token.
            DriveDataSource.Item item = isDataForCurrentUserAndHub ? itemByUrn.Invoke(executionContext, fileUrn, ShutdownCancellationToken) : null;
            return new DriveDataSource.GetItemFromDataResponse(item);
        }

        /// <summary>
        /// Default accepts all data; an override can reject data meant for another data source
        /// before the user check runs.
        /// </summary>
        protected virtual bool DoesDataBelongToThisHubDataSourceForGetItemFromData(ExecutionContext executionContext, WipData wipData)
        {
            return true;
        }

        internal static bool IsDataValidForCurrentUserAndHub(ISingleSignOnService singleSignOnService, string hubUri, string userId, IServerSettings settings)
        {
            UserInfo userInfo = singleSignOnService.GetUserInfo();
            if (userInfo == null)
            {
                return false;
            }

            return (new Uri(hubUri).AbsoluteUri.Equals(new Uri(settings.A360BrowserUri).AbsoluteUri, StringComparison.InvariantCulture)) &&
                    (userInfo.Id.Equals(userId, StringComparison.InvariantCulture));
        }

        /// <summary>
        /// Resolves a version URN to the item for the latest version. If the requested URN is not
        /// the lineage tip, it calls itself with the tip URN, so a link to version 2 of a file now
        /// at version 5 returns the version 5 item. Missing files or missing storage throw before
        /// that check, and the path is the parent folder's path plus the file name.
        /// </summary>
        internal DriveDataSource.Item GetItemByUrn(ExecutionContext executionContext, Urn urn, CancellationToken cancellationToken)
        {
            IWipConnection wipConn = GetWipConnection();
            VersionAndLineage lineage = GetVersionFileByUrn(executionContext, wipConn, urn, cancellationToken);

            if (lineage == null || lineage.VersionedFile == null)
            {
                throw new ForgeCommonException("File not found in WIP DM");
            }

            if (string.IsNullOrEmpty(lineage.VersionedFile.StorageUrn))
            {
                throw new ForgeCommonException("Storage location not found");
            }

            if (!lineage.Lineage.TipVersionUrn.Equals(urn))
            {
                return GetItemByUrn(executionContext, lineage.Lineage.TipVersionUrn, cancellationToken);
            }

            var nameMgr = GetProjectNameManager();
            string folderPath = PathConversion.GetPathByFolderUrn(
                    executionContext,
                    wipConn,
                    lineage.Lineage.ParentFolderUrn,
                    nameMgr,
                    ShutdownCancellationToken);
            return ItemFactory.CreateItem(lineage, Path.Combine(folderPath, lineage.VersionedFile.Name));
        }

        /// <summary>
        /// Returns the root for an empty path; otherwise returns the project, or the folder at the
        /// path under it, with missing folders created through WIP.
        /// </summary>
        public DriveDataSource.Item GetOrCreateFolder(ExecutionContext executionContext, FolderRelativePath path)
        {
            string pathStr = path.Value;

            // Example: the root, which is an empty string.
            if (string.IsNullOrEmpty(pathStr))
            {
                return GetRoot();
            }

            IWipConnection wipConn = GetWipConnection();
            IProjectNameManager nameMgr = GetProjectNameManager();
            // Splits the Windows path into a project URN and a path relative to that project; no
            // project URN means the path points at the hub or root level.
            PathRelativeToWipProject projectAndRelativePath = pathStr.ConvertPathToUnix(nameMgr, ShutdownCancellationToken);
            string projectUrnStr = projectAndRelativePath?.ProjectUrn;
            if (string.IsNullOrEmpty(projectUrnStr))
            {
                string message = string.Format(
                    CultureInfo.CurrentCulture,
                    Resources.ErrorGetOrCreateFolderAtHubOrRootLevel,
                    pathStr);
                // Raised as an expected error with auto-retry turned off, because the same path
                // would fail again.
                CommonExpectedException exception = new CommonExpectedException(
                    CommonExpectedException.Reason.Unknown,
                    message, null);
                exception.AllowAutoRetry = false;
                exception.AnalyticsMessage = "Cannot create a folder at the root or hub level";
                throw exception;
            }

            DriveDataSource.Item returnedFolder = null;
            // Both the project lookup and the get-or-create call run under the static lock, so
            // only one thread in the process is in this block at a time, and the WIP calls are
            // made while the lock is held.
            lock (_addFolderLock)
            {
                DriveDataSource.Item projectItem = null;
                try
                {
                    // An ArgumentOutOfRangeException from the project lookup becomes an
                    // InvalidOperationException with a resource message; other exceptions pass
                    // through.
                    projectItem = nameMgr.GetProjectItemFromUrn(projectUrnStr, ShutdownCancellationToken);
                }
                catch (ArgumentOutOfRangeException)
                {
                    var message = Resources.NeedProjectFolderErrorMsg;
                    throw new InvalidOperationException(message);
                }

                // A path that names only the project returns the project item itself, with no
                // further WIP call.
                if (string.IsNullOrEmpty(projectAndRelativePath.RelativePath))
                {
                    returnedFolder = projectItem;
                }
                else
                {
                    // We use GetOrCreateFolderPath() here because we don't have enough information in the path to have the
                    // ParentFolderUrn and thus can't call CreateFolder(). We also don't want to throw an error on an AlreadyExists().
                    var wipGetOrCreateFolderPathResponse = wipConn.GetOrCreateFolderPath(Urn.FromString(projectUrnStr), projectAndRelativePath.RelativePath, executionContext.GetRequestId(), ShutdownCancellationToken);
                    // A null response or a null folder leaves returnedFolder null, and the method
                    // then returns null.
                    if (wipGetOrCreateFolderPathResponse?.Folder != null)
                    {
                        returnedFolder = ItemFactory.CreateItem(wipGetOrCreateFolderPathResponse.Folder, nameMgr, ShutdownCancellationToken, _canDeleteFolders);
                    }
                }
            }

            return returnedFolder;
        }

        /// <summary>
        /// Creates one folder named name under parent.Id through WIP, with Name and Title both set
        /// to that name, and builds the item from the server's reply.
        /// </summary>
        public DriveDataSource.Item CreateFolder(ExecutionContext executionContext, string name, DriveDataSource.Item parent)
        {
            IWipConnection wipConn = GetWipConnection();
            IProjectNameManager nameMgr = GetProjectNameManager();

            Folder folder = new Folder()
            {
                TempUrn = "tempurn",
                ParentFolderUrn = Urn.FromString(parent.Id),
                Name = name,
                Title = name,
            };

            Folder res = wipConn.CreateFolder(folder, executionContext.GetRequestId(), ShutdownCancellationToken);

            return ItemFactory.CreateItem(res, nameMgr, ShutdownCancellationToken, _canDeleteFolders);
        }

        /// <summary>
        /// A null array throws, and a single empty path returns just the root without any
        /// connection. Any other input, including an empty array or several paths, goes to
        /// ItemsByPathWrapper, and only the Item of each returned pair is kept, in the order the
        /// wrapper returns them.
        /// </summary>
        public DriveDataSource.Item[] GetItemsByPaths(ExecutionContext executionContext, RelativePath[] paths)
        {
            if (paths == null)
            {
                throw new ArgumentException("Error while processing GetItemByPaths(), \"paths\" is null");
            }

            if (paths.Length == 1 && string.IsNullOrEmpty(paths[0].Value))
            {
                return new[] { GetRoot() };
            }

            IWipConnection wipConn = GetWipConnection();
            IProjectNameManager nameMgr = GetProjectNameManager();
            List<DriveDataSource.Item> items = new List<DriveDataSource.Item>();

            ItemAndEntityVariant[] itemAndEntities =
                ItemsByPathWrapper.GetItemsByPaths(
                    executionContext,
                    paths,
                    nameMgr,
                    wipConn,
                    GetRoot().Id,
                    ShutdownCancellationToken,
                    _canDeleteFolders);

            items.AddRange(itemAndEntities.Select(i => i.Item));
            return items.ToArray();
        }

        /// <summary>
        /// Fetches the entities for all lineage URNs in one call, then builds items through
        /// ItemFactory.CreateItemsWithoutParentContext, which gets the connection and name manager
        /// but no parent item.
        /// </summary>
        public DriveDataSource.Item[] GetItemsByPermanentUrns(ExecutionContext executionContext, ICollection<Urn> lineageUrns)
        {
            IWipConnection wipConn = GetWipConnection();
            GetEntitiesResponse entities = wipConn.GetEntities(lineageUrns, executionContext.GetRequestId(), ShutdownCancellationToken);

            return ItemFactory.CreateItemsWithoutParentContext(
                    executionContext,
                    wipConn,
                    new CombinedEntities(entities),
                    GetProjectNameManager(),
                    ShutdownCancellationToken,
                    _canDeleteFolders).ToArray();
        }

        /// <summary>
        /// Items with null State are skipped. For each item, a case-insensitive map is built from
        /// State and then overlaid with Properties, so a property wins over a state entry of the
        /// same name; State names that clash ignoring case make ToDictionary throw.
        /// </summary>
        public DriveDataSource.GetPropertyValuesResponse GetPropertiesForItems(ExecutionContext executionContext, IEnumerable<DriveDataSource.Item> items, IEnumerable<string> propertyDefinitionIds, DriveDataSource.GetPropertyValuesSettings settings)
        {
            List<DriveDataSource.PropertyValue> properties = new List<DriveDataSource.PropertyValue>();

            foreach (DriveDataSource.Item item in items.Where(i => i.State != null))
            {
                Dictionary<string, string> itemPropertyMap = item.State.ToDictionary(s => s.Name, s => s.Value, StringComparer.OrdinalIgnoreCase);
                if (item.Properties != null)
                {
                    foreach (StringProperty property in item.Properties)
                    {
                        itemPropertyMap[property.Name] = property.Value;
                    }
                }

                // Each requested id yields at most one value per item: version number and size as
                // longs, a fixed set of ids as strings, and date modified from LastModifiedTime.
                // Unknown ids and keys missing from the map add nothing.
                foreach (string definitionId in propertyDefinitionIds)
                {
                    if (IsOneOfTheseProperties(definitionId, "DesktopConnector.Core.VersionNumber", "System.Size"))
                    {
                        AddLongPropertyFromItem(properties, itemPropertyMap, definitionId, item);
                    }
                    else if (IsOneOfTheseProperties(definitionId, "Type", "System.Author", "System.Title", "SourceObjectType", "SourceObjectId", "SourceObjectVersionId"))
                    {
                        AddStringPropertyFromItem(properties, itemPropertyMap, definitionId, item);
                    }
                    else if (IsOneOfTheseProperties(definitionId, "System.DateModified"))
                    {
                        // The date keeps its DateTime value, with a display string in the current
                        // culture.
                        string stringValue = item.LastModifiedTime.ToString(CultureInfo.CurrentCulture);
                        properties.Add(new DriveDataSource.PropertyValue((string)item.RelativePath, definitionId, item.LastModifiedTime, stringValue));
                    }
                }
            }

            return new DriveDataSource.GetPropertyValuesResponse(properties);
        }

        /// <summary>
        /// Case-insensitive membership test, so "system.size" matches "System.Size".
        /// </summary>
        private static bool IsOneOfTheseProperties(string propertyDefinitionId, params string[] validProperties)
        {
            return Array.Exists(validProperties, property => string.Equals(property, propertyDefinitionId, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Adds the value as a string with no display string, and only when the key is present.
        /// </summary>
        private static void AddStringPropertyFromItem(List<DriveDataSource.PropertyValue> resultProperties, IDictionary<string, string> itemStateMap, string propDefId, DriveDataSource.Item item)
        {
            if (itemStateMap.TryGetValue(propDefId, out string value))
            {
                resultProperties.Add(new DriveDataSource.PropertyValue((string)item.RelativePath, propDefId, value, null));
            }
        }

        /// <summary>
        /// Parses with the invariant culture: "2048" becomes 2048, while "2,048", "1.5" or a value
        /// past long.MaxValue is dropped without an error.
        /// </summary>
        private static void AddLongPropertyFromItem(List<DriveDataSource.PropertyValue> resultProperties, IDictionary<string, string> itemStateMap, string propDefId, DriveDataSource.Item item)
        {
            if (itemStateMap.TryGetValue(propDefId, out string value))
            {
                try
                {
                    var longValue = Convert.ToInt64(value, CultureInfo.InvariantCulture);
                    resultProperties.Add(new DriveDataSource.PropertyValue((string)item.RelativePath, propDefId, longValue, null));
                }
                catch (FormatException)
                {
                    // ignore
                }
                catch (OverflowException)
                {
                    // ignore
                }
            }
        }

        /// <summary>
        /// Decides sync state from dates alone. For example, with identity and item both created at
        /// 10:00 and both modified times at 11:00 the result is UpToDateUnspecifiedVersion, and
        /// with a local edit at 12:00 it is LocalFileIsNewerVersion. An item created at 13:00 gives
        /// LocalFileIsOlderVersion if the local file is unchanged, and OutOfSync otherwise.
        /// </summary>
        public DriveDataSource.VersionInformation GetVersionInformation(
            ExecutionContext executionContext,
            DriveDataSource.Item item,
            string localFileName,
            DateTime versionIdentityCreateDate,
            DateTime versionIdentityLastModifiedDate,
            DateTime currentLastModifiedDate,
            IEnumerable<KeyValuePair<string, string>> versionIdentityProperties)
        {
            // Item not replaced.
            if (versionIdentityCreateDate == item.CreateTime)
            {
                // Item remained unchanged.
                if (currentLastModifiedDate == versionIdentityLastModifiedDate)
                {
                    return DriveDataSource.VersionInformation.UpToDateUnspecifiedVersion;
                }

                // Item has changes but remains the same version.
                return DriveDataSource.VersionInformation.LocalFileIsNewerVersion;
            }

            // Item was replaced. Maybe the change was rolled back.
            if (currentLastModifiedDate == versionIdentityLastModifiedDate)
            {
                // Change rolled back.
                return DriveDataSource.VersionInformation.LocalFileIsOlderVersion;
            }

            // Item was changed.
            return DriveDataSource.VersionInformation.OutOfSync;
        }

        /// <summary>
        /// Returns no commands at all when any selected item is not addressable.
        /// </summary>
        public virtual DriveDataSource.Command[] GetCommands(ExecutionContext executionContext, DriveDataSource.CommandContext context, IEnumerable<DriveDataSource.Command> currentCommands)
        {
            if (context.SelectedItems.Where(i => !i.IsAddressable).Any())
            {
                return Array.Empty<DriveDataSource.Command>();
            }

            DriveDataSource.Command[] commands = currentCommands.ToArray();
            for (int i = 0; i < commands.Length; i++)
            {
                // Open is disabled if any selected file is a composite design. Otherwise, if any
                // selected item lies on a Fusion path, the command id becomes
                // OPEN_IN_FUSION_CMD_ID and it stays enabled only for a single selection, so
                // selecting two Fusion files disables it.
                if (commands[i].Id == HubDataSource.CommandIds.Open)
                {
                    if (context.SelectedItems.Any(item => !item.IsFolder && CompositeDesign.IsCompositeFile(item.Name)))
                    {
                        commands[i].IsEnabled = false;
                    }
                    else
                    {
                        // Every match sets the same values, so the loop acts as one check for
                        // whether any selected item lies on a Fusion path.
                        foreach (var item in context.SelectedItems.Where(f => FusionChecker.IsFusionPath((string)f.RelativePath)))
                        {
                            commands[i].Id = OPEN_IN_FUSION_CMD_ID;
                            commands[i].IsEnabled = context.SelectedItems.Count() <= 1 && commands[i].IsEnabled;
                        }
                    }
                }
            }

            DriveDataSource.Item currentFolder = context.CurrentFolder;
            // New Folder is removed when the current folder does not allow it, which by default
            // means the root.
            if (!ShouldAllowNewFolderCommand(currentFolder))
            {
                commands = commands.Where(c => !c.Id.Equals(CommandIds.NewFolder, StringComparison.InvariantCulture)).ToArray();
            }

            if (context.SelectedItems.Any())
            {
                // Delete is removed if even one selected item cannot be deleted, so a mixed
                // selection offers no Delete.
                if (context.SelectedItems.Any(i => !i.CanDelete))
                {
                    commands = commands.Where(c => !c.Id.Equals(CommandIds.Delete, StringComparison.InvariantCulture)).ToArray();
                }
            }

            // The filtered list goes to the command helper with a context carrying the A360 URI
            // and the sign-on service, and the helper's result is returned.
            return _commandHelper.GetCommands(new WipProviderCommandContext(context, _settings.A360Uri, CoreServices.SingleSignOnService), commands);
        }

        /// <summary>
        /// Gets the WIP connection before anything else, so a user who is not signed in fails here
        /// for any command.
        /// </summary>
        public virtual DriveDataSource.CommandResult ExecuteCommand(ExecutionContext executionContext, string commandId, DriveDataSource.CommandContext context)
        {
            IWipConnection wipConn = GetWipConnection();
            if (commandId == OPEN_IN_FUSION_CMD_ID)
            {
#pragma warning disable SA1011
                // Any selection count other than one, including a null selection, reports Success
                // without launching anything.
                if (context.SelectedItems?.Count() != 1)
#pragma warning restore SA1011
                {
                    return new DriveDataSource.CommandResult(DriveDataSource.CommandResult.CommandStatus.Success);
                }

                // Launches with the first selected item and this data source; any exception from
                // the launcher propagates.
                FusionLauncher.LaunchFusion(executionContext, this, wipConn, CoreServices.SingleSignOnService, context.SelectedItems.First(), ShutdownCancellationToken);
                return new DriveDataSource.CommandResult(DriveDataSource.CommandResult.CommandStatus.Success);
            }

            // Keep using this as `DriveDataSource.CommandContext` until we can switch them safely
            return _commandHelper.ExecuteCommand(commandId, new WipProviderCommandContext(context, new Uri(_settings.A360BrowserUri), wipConn, CoreServices.SingleSignOnService));
        }

        /// <summary>
        /// Builds a downloader from the factory and a WipFileDownloader with an OSS download
        /// function, then defers to the internal overload, which also accepts a helper supplied by
        /// the caller.
        /// </summary>
        public DriveDataSource.DownloadResponse Download(ExecutionContext executionContext, DriveDataSource.Item item, string filePath)
        {
            var wipConnection = GetWipConnection();
            var transferer = _fileTransferFactory.CreateDownloader(wipConnection, _settings);
            var helper = new WipFileDownloader(executionContext, wipConnection, _settings, transferer, OssFunctions.GetDownloaderFn(_settings, wipConnection, ShutdownCancellationToken));

            return Download(executionContext, helper, item, filePath);
        }

        internal DriveDataSource.DownloadResponse Download(ExecutionContext executionContext, WipFileDownloader downloadHelper, DriveDataSource.Item item, string filePath)
        {
            // Native Fusion files and composite designs are refused before any service call.
            if (Util.IsItemNativeFusionFile(item))
            {
                // WIP AB view flow doesn't check for this, so throw an exception
                throw new InvalidOperationException("Downloading of native Fusion files is unsupported");
            }

            if (CompositeDesign.IsCompositePath(item.Name))
            {
                // WIP AB view flow doesn't check for this, so throw an exception
                throw new InvalidOperationException("Downloading of composite designs is unsupported");
            }

            IWipConnection wipConn = GetWipConnection();
            // The item id is used as a version URN, and the item's create and modified times are
            // passed to the download helper along with the target path.
            VersionAndLineage outputEntity = GetVersionedFileAndLineage(executionContext, wipConn, item, ShutdownCancellationToken);

            return downloadHelper.DownloadFile(outputEntity, filePath, item.CreateTime, item.LastModifiedTime, ShutdownCancellationToken);
        }

        /// <summary>
        /// Builds a new UploadHelper for each call from the root item and IsRootFileAllowed, and
        /// logs any failure with the file path before the exception propagates.
        /// </summary>
        public DriveDataSource.UploadResponse Upload(ExecutionContext executionContext, DriveDataSource.Item container, string filePath, DriveDataSource.ExistingItemInformation itemExistence, IEnumerable<DriveDataSource.ReferencedItem> children, IEnumerable<DriveDataSource.ReferencedItem> circularReferencesToUploadedItem, IEnumerable<KeyValuePair<string, string>> properties)
        {
            try
            {
                IWipConnection wipConn = GetWipConnection();
                IProjectNameManager nameMgr = GetProjectNameManager();
                IUploader uploader = _fileTransferFactory.CreateUploader(wipConn, _settings);
                UploadHelper helper = new UploadHelper(executionContext, wipConn, nameMgr, GetRoot(), Settings, uploader, IsRootFileAllowed);
                return helper.Upload(container, filePath, itemExistence, children, circularReferencesToUploadedItem, properties, ShutdownCancellationToken, _canDeleteFolders, 0);
            }
            catch (Exception ex) when (LogException(ex, "Error uploading file: {FileName}", filePath))
            {
                throw;
            }
        }

        /// <summary>
        /// Defaults to false and is passed to UploadHelper; overrides can allow files at the root.
        /// </summary>
        protected virtual bool IsRootFileAllowed { get => false; }

        /// <summary>
        /// Validates the whole batch before anything is deleted: a null or empty array, or any item
        /// without CanDelete, throws ArgumentException and nothing is removed.
        /// </summary>
        public DriveDataSource.Item[] Delete(ExecutionContext executionContext, DriveDataSource.Item[] itemsToDelete)
        {
            if (itemsToDelete == null)
            {
                throw new ArgumentException("Items to delete is null");
            }

            if (!itemsToDelete.Any())
            {
                throw new ArgumentException("Items to delete is empty");
            }

            if (Array.Exists(itemsToDelete, i => !i.CanDelete))
            {
                throw new ArgumentException("Attempt to delete items that can not be deleted");
            }

            return DeleteInternal(executionContext, itemsToDelete, ShutdownCancellationToken);
        }

        public bool CanMoveFilesToFolder(IEnumerable<string> sourceRelativePath, string targetFolder, out string reason)
        {
            // Returning true will result in all files to be taken and pulled into the current project, there is not reason to not allow cross project moves
            reason = null;
            return true;
        }

        /// <summary>
        /// Validates everything up front: a null or empty list, any item without CanMove, or a
        /// target with a blank id throws before any WIP call.
        /// </summary>
        public DriveDataSource.CommandResult Move(ExecutionContext executionContext, DriveDataSource.Item[] itemsToMove, DriveDataSource.Item targetLocation)
        {
            Check.IsNotNull(itemsToMove, nameof(itemsToMove));
            if (!itemsToMove.Any())
            {
                throw new ArgumentException("items to move is empty");
            }

            if (Array.Exists(itemsToMove, i => !i.CanMove))
            {
                throw new ArgumentException("attempt to move items that can't be moved");
            }

            if (string.IsNullOrWhiteSpace(targetLocation.Id))
            {
                throw new ArgumentException("target doesn't have a urn specified");
            }

            List<VersionAndLineage> versionAndLineagesToMove = new();
            List<Urn> foldersToMove = new();

            // Splits the selection into folders, moved by their own URN, and files, moved by
            // lineage URN with the target as the new parent. Cancellation is checked for each
            // item, so a shutdown stops the move before anything is sent.
            foreach (var item in itemsToMove)
            {
                ShutdownCancellationToken.ThrowIfCancellationRequested();
                if (item.IsFolder)
                {
                    foldersToMove.Add(Urn.FromString(item.Id));
                }
                else
                {
                    // A file without LineageUrn state aborts the whole move with
                    // InvalidOperationException; at that point nothing has been sent to WIP.
                    var lineageId = item?.GetSingleStateValue("LineageUrn");
                    if (string.IsNullOrEmpty(lineageId))
                    {
                        throw new InvalidOperationException(string.Format(CultureInfo.CurrentUICulture, "item {0} ({1}) doesn't have a lineage urn", item.Name, item.Id));
                    }

                    var lineage = new Lineage()
                    {
                        Urn = Urn.FromString(lineageId),
                        ParentFolderUrn = Urn.FromString(targetLocation.Id),
                    };

                    var version = new VersionedFile()
                    {
                        Urn = Urn.FromString(item.Id),
                        Name = item.Name,
                    };

                    var versionAndLineage = new VersionAndLineage()
                    {
                        Lineage = lineage,
                        VersionedFile = version,
                    };

                    versionAndLineagesToMove.Add(versionAndLineage);
                }
            }

            IWipConnection wipConn = GetWipConnection();
            List<DriveDataSource.Item> items = new List<DriveDataSource.Item>();

            // Files move in one call before folders move in another, and the returned versions
            // become items under the target's relative path.
            if (versionAndLineagesToMove.Any())
            {
                IEnumerable<VersionAndLineage> versions = wipConn.MoveFiles(versionAndLineagesToMove, executionContext.GetRequestId(), ShutdownCancellationToken);
                items.AddRange(
                    versions.Select(i => ItemFactory.CreateItemInParentLocation((string)targetLocation.RelativePath, i)));
            }

            if (foldersToMove.Any())
            {
                IEnumerable<Urn> folders = wipConn.MoveFolders(foldersToMove, Urn.FromString(targetLocation.Id), executionContext.GetRequestId(), ShutdownCancellationToken);
                // Folder items are built from the URNs WIP returns; a null reply is passed on to
                // ItemFactory as a null list.
                items.AddRange(ItemFactory.CreateItems(executionContext, wipConn, targetLocation, folders?.ToList(), _projectNameManager, ShutdownCancellationToken, _canDeleteFolders));
            }

            return new DriveDataSource.CommandResult(DriveDataSource.CommandResult.CommandStatus.Success, items, null, itemsToMove, true);
        }

        /// <summary>
        /// A null item or an empty name throws ArgumentNullException.
        /// </summary>
        public DriveDataSource.CommandResult Rename(ExecutionContext executionContext, DriveDataSource.Item itemToRename, string newName)
        {
            if (itemToRename == null)
            {
                throw new ArgumentNullException(nameof(itemToRename));
            }

            if (string.IsNullOrEmpty(newName))
            {
                throw new ArgumentNullException(nameof(newName));
            }

            // For files, any composite part of the new name is removed first by
            // CompositeDesign.GetNonCompositeNameOfFile.
            if (!itemToRename.IsFolder)
            {
                newName = CompositeDesign.GetNonCompositeNameOfFile(newName);
            }

            IWipConnection wipConn = GetWipConnection();
            // title and fusionName take the name before any extension is added. Renaming
            // "plate.step" to "bracket" sends the name "bracket.step", the title "bracket" and the
            // fusion name "bracket"; typing "bracket.STEP" keeps the name as typed, because the
            // extension check ignores case.
            string title = newName;
            string fusionName = title;
            if (!itemToRename.IsFolder)
            {
                string ext = Path.GetExtension(CompositeDesign.GetNonCompositeNameOfFile(itemToRename.Name));
                if (!newName.EndsWith(ext, StringComparison.OrdinalIgnoreCase))
                {
                    newName += ext;
                }
            }
            else
            {
                // don't set the fusion name for folders
                fusionName = null;
            }

            // For native Fusion files, the stored OrigFusionName becomes the file name and the
            // title and fusion name lose their extension, so "bracket.step" becomes the title
            // "bracket"; a missing OrigFusionName throws before any WIP call.
            if (Util.IsItemNativeFusionFile(itemToRename))
            {
                // We don't want to attempt to rename the Fusion title for native files to not trigger a fusion sync anymore afterward, instead we change the stored filename
                var origFusionFileName = itemToRename?.GetSingleStateValue("OrigFusionName");
                if (string.IsNullOrEmpty(origFusionFileName))
                {
                    throw new InvalidOperationException("Missing original filename for Fusion file: " + itemToRename.Name);
                }

                newName = origFusionFileName;
                title = Path.GetFileNameWithoutExtension(title);
                fusionName = title;
            }

            RenameEntityResponse resp;
            try
            {
                resp = wipConn.RenameEntity(Urn.FromString(itemToRename.Id), newName, title, fusionName, executionContext.GetRequestId(), ShutdownCancellationToken);
            }
            catch (Exception ex)
            {
                // A name clash reported in the inner exception's message becomes an expected error
                // with a friendly message; any other failure is thrown again.
                string detail = ex.InnerException?.Message;
                if (!string.IsNullOrWhiteSpace(detail) && detail.Contains("CONTAINER_CHILD_NAME_EXISTS"))
                {
                    // Name already exists error detected. Use a more user friendly message.
                    throw new CommonExpectedException(
                        CommonExpectedException.Reason.Unknown,
                        Resources.FileOrFolderAlreadyExists,
                        ex);
                }

                throw ex;
            }

            // For a folder, the path is looked up from the folder's own URN and used as it is; for
            // files and static files, it is the parent folder's path plus the new name.
            Urn parentUrn;
            if (resp.Folder != null)
            {
                parentUrn = resp.Folder.Urn;
            }
            else if (resp.VersionedFile != null)
            {
                parentUrn = resp.VersionedFile.Lineage.ParentFolderUrn;
            }
            else
            {
                parentUrn = resp.StaticFile.ParentFolderUrn;
            }

            // When no URN can be resolved, the result is Failure even though the RenameEntity call
            // returned without an error.
            if (parentUrn != null)
            {
                var nameMgr = GetProjectNameManager();
                string folderPath = PathConversion.GetPathByFolderUrn(
                    executionContext,
                    wipConn,
                    parentUrn,
                    nameMgr,
                    ShutdownCancellationToken);

                string fullPath = resp.Folder != null ? folderPath : Path.Combine(folderPath, newName);
                var item = ItemFactory.CreateItem(new EntityVariant(resp), fullPath, _canDeleteFolders);
                return new DriveDataSource.CommandResult(DriveDataSource.CommandResult.CommandStatus.Success, null, new[] { item }, null, false);
            }

            // we are unsuccessful in getting the information about the versiondFile or the folder, otherwise we would have volunteered it
            return new DriveDataSource.CommandResult(DriveDataSource.CommandResult.CommandStatus.Failure);
        }

        /// <summary>
        /// Sorts items by SourceObjectType: folders go by their URN, files by their LineageUrn
        /// state, so the whole lineage is deleted. Items with a null id or another type are skipped
        /// and not returned. A hub or project throws before anything is deleted, because both batch
        /// calls come after the loop, files first and then folders.
        /// </summary>
        internal DriveDataSource.Item[] DeleteInternal(ExecutionContext executionContext, DriveDataSource.Item[] itemsToDelete, CancellationToken cancellationToken)
        {
            IWipConnection wipConn = GetWipConnection();

            List<Urn> foldersToDelete = new List<Urn>();
            List<Urn> filesToDelete = new List<Urn>();
            List<DriveDataSource.Item> deleted = new List<DriveDataSource.Item>();

            foreach (var item in itemsToDelete)
            {
                if (item.Id == null)
                {
                    continue;
                }

                if (GetItemType(item) == ItemTypes.FOLDER)
                {
                    foldersToDelete.Add(Urn.FromString(item.Id));
                }
                else if (GetItemType(item) == ItemTypes.FILE)
                {
                    filesToDelete.Add(Urn.FromString(item.GetSingleStateValue("LineageUrn")));
                }
                else if (GetItemType(item) == ItemTypes.HUB || GetItemType(item) == ItemTypes.PROJECT)
                {
                    throw new ArgumentException("Cannot delete hubs or projects", nameof(itemsToDelete));
                }
                else
                {
                    continue;
                }

                deleted.Add(item);
            }

            if (filesToDelete.Any())
            {
                wipConn.DeleteLineages(filesToDelete, executionContext.GetRequestId(), cancellationToken);
            }

            if (foldersToDelete.Any())
            {
                wipConn.DeleteFolders(foldersToDelete, executionContext.GetRequestId(), cancellationToken);
            }

            return deleted.ToArray();
        }

        /// <summary>
        /// Builds the reference graph in stages: relationships for the given items, then entities
        /// for any URN the first reply lacks, then the parent folders of all versions, so that
        /// every file gets a Windows path.
        /// </summary>
        public DriveDataSource.GetReferenceResponse GetReferences(ExecutionContext executionContext, DriveDataSource.Item[] items)
        {
            IWipConnection wipConn = GetWipConnection();

            IEnumerable<Urn> urns = items.Select(i => Urn.FromString(i.Id)).ToList();
            RelationshipQueryResults relationshipResults = wipConn.GetReferences(urns, executionContext.GetRequestId(), ShutdownCancellationToken);

            HashSet<Urn> knownUrns = new HashSet<Urn>();
            HashSet<Urn> parentFolderUrns = new HashSet<Urn>();
            // knownUrns collects version URNs already in hand, and parentFolderUrns collects the
            // folders they live in.
            CollectRelationshipData(relationshipResults.VersionedFiles, knownUrns, parentFolderUrns);

            HashSet<Urn> getEntitiesNecessaryUrns = new HashSet<Urn>();
            // Either end of a relationship that is not among the returned versions is fetched by
            // the GetEntities call below.
            foreach (Relationship r in relationshipResults.Relationships)
            {
                if (!knownUrns.Contains(r.FromUrn))
                {
                    getEntitiesNecessaryUrns.Add(r.FromUrn);
                }

                if (!knownUrns.Contains(r.ToUrn))
                {
                    getEntitiesNecessaryUrns.Add(r.ToUrn);
                }
            }

            GetEntitiesResponse entitiesResponse = wipConn.GetEntities(getEntitiesNecessaryUrns, executionContext.GetRequestId(), ShutdownCancellationToken);
            CollectRelationshipData(entitiesResponse.VersionedFiles, knownUrns, parentFolderUrns);

            GetEntitiesResponse getParentFoldersResponse = wipConn.GetEntities(parentFolderUrns, executionContext.GetRequestId(), ShutdownCancellationToken);
            // A null Folders list becomes an empty map; a duplicate folder URN would make
            // ToDictionary throw.
            Dictionary<Urn, Folder> urnToFolder = getParentFoldersResponse.Folders?.ToDictionary(f => f.Urn, f => f) ?? Enumerable.Empty<Folder>().ToDictionary(f => f.Urn, f => f);

            Dictionary<Urn, DriveDataSource.Item> urnToItem = new Dictionary<Urn, DriveDataSource.Item>();
            // A version whose parent folder was not fetched makes CollectRelationshipItems throw
            // ArgumentOutOfRangeException, which fails the whole call.
            CollectRelationshipItems(relationshipResults.VersionedFiles, urnToFolder, urnToItem, ShutdownCancellationToken);
            CollectRelationshipItems(entitiesResponse.VersionedFiles, urnToFolder, urnToItem, ShutdownCancellationToken);

            bool bBrokenReference = false;
            List<DriveDataSource.Reference> references = new List<DriveDataSource.Reference>();
            foreach (Relationship r in relationshipResults.Relationships)
            {
                var parentUrn = r.FromUrn;
                var childUrn = r.ToUrn;
                var id = string.Empty;
                bool pathChanged = false;
                var childPath = string.Empty;
                var parentPath = string.Empty;

                // Reads the relationship's stored properties; a HasPathChanged value other than
                // "true" or "false" text makes Convert.ToBoolean throw FormatException.
                foreach (KeyValuePair<string, PropertyValue> nameValuePair in r.Properties.Where(p => p.Value != null))
                {
                    if (nameValuePair.Key.Equals("ReferenceId", StringComparison.InvariantCulture))
                    {
                        id = nameValuePair.Value.Value;
                    }
                    else if (nameValuePair.Key.Equals("HasPathChanged", StringComparison.InvariantCulture))
                    {
                        pathChanged = Convert.ToBoolean(nameValuePair.Value.Value, CultureInfo.InvariantCulture);
                    }
                    else if (nameValuePair.Key.Equals("CheckedInChildPath", StringComparison.InvariantCulture))
                    {
                        // Path of child was input to Content Manager
                        childPath = nameValuePair.Value.Value;
                    }
                    else if (nameValuePair.Key.Equals("CheckedInParentFolder", StringComparison.InvariantCulture))
                    {
                        // Path of parent was input to Content Manager
                        parentPath = nameValuePair.Value.Value;
                    }
                }

                // Relationships with an end that has no item are skipped and reported once, as a
                // single missing-reference error.
                if (!urnToItem.ContainsKey(childUrn) || !urnToItem.ContainsKey(parentUrn))
                {
                    // This should never happen because we're downloading the related files as well,
                    // flag that we can't create proper parent/child relationship
                    bBrokenReference = true;
                    continue;
                }

                DriveDataSource.Item child = urnToItem[childUrn];
                DriveDataSource.Item parent = urnToItem[parentUrn];

                // Compares current locations with those recorded at check-in, ignoring case. A
                // parent at "Proj\Asm\top.dat" gives the folder "Proj\Asm", so a recorded parent
                // folder "Proj\Old" sets pathChanged; a parent with an empty path gives an empty
                // folder.
                string folder = string.IsNullOrEmpty((string)parent.RelativePath) ? string.Empty : Path.GetDirectoryName((string)parent.RelativePath);
                pathChanged |= !child.RelativePath.Value.Equals(childPath, StringComparison.CurrentCultureIgnoreCase) ||
                                !folder.Equals(parentPath, StringComparison.CurrentCultureIgnoreCase);

                references.Add(new DriveDataSource.Reference(parentUrn.ToString(), childUrn.ToString(), id, pathChanged));
            }

            List<DriveDataSource.GetReferenceError> errors = new List<DriveDataSource.GetReferenceError>();
            if (bBrokenReference)
            {
                errors.Add(new DriveDataSource.GetReferenceError(this.DataSourceInstanceName, string.Empty, Resources.ReferenceMissing));
            }

            // All collected items are returned, with an empty missing-reference list and at most
            // one error.
            return new DriveDataSource.GetReferenceResponse(urnToItem.Values, references, Array.Empty<DriveDataSource.MissingReference>(), errors);
        }

        /// <summary>
        /// Adds each version URN and its parent folder URN; a null sequence is ignored.
        /// </summary>
        private static void CollectRelationshipData(IEnumerable<VersionAndLineage> versions, HashSet<Urn> urns, HashSet<Urn> parentFolderUrns)
        {
            if (versions == null)
            {
                return;
            }

            foreach (VersionAndLineage lineage in versions)
            {
                urns?.Add(lineage.VersionedFile.Urn);
                parentFolderUrns?.Add(lineage.Lineage.ParentFolderUrn);
            }
        }

        /// <summary>
        /// Maps each version URN to an item whose path is its parent folder's path, converted to
        /// Windows form, plus the file name; a later entry with the same URN replaces an earlier
        /// one.
        /// </summary>
        private void CollectRelationshipItems(IEnumerable<VersionAndLineage> versions, Dictionary<Urn, Folder> urnToFolder, Dictionary<Urn, DriveDataSource.Item> urnToItem, CancellationToken cancellationToken)
        {
            if (versions == null)
            {
                return;
            }

            var nameMgr = GetProjectNameManager();
            foreach (VersionAndLineage lineage in versions)
            {
                Folder folder;
                if (urnToFolder.TryGetValue(lineage.Lineage.ParentFolderUrn, out folder))
                {
                    string parentPath = PathConversion.ConvertFullPathToWindows(folder.Path, nameMgr, cancellationToken);
                    var item = ItemFactory.CreateItem(lineage, Path.Combine(parentPath, lineage.VersionedFile.Name));
                    urnToItem[lineage.VersionedFile.Urn] = item;
                }
                else
                {
                    throw new ArgumentOutOfRangeException("Missing folder information for referenced file: " + lineage.VersionedFile.Name);
                }
            }
        }

        /// <summary>
        /// The root gets null. Otherwise SourceObjectType decides: folders and projects get null,
        /// invalid items get a PNG warning image at maximumSize, files get the derivative service
        /// thumbnail for the item id, and anything else gets null. A missing or unknown type throws
        /// from GetItemType.
        /// </summary>
        public async Task<byte[]> GetThumbnailAsync(ExecutionContext executionContext, DriveDataSource.Item item, int maximumSize)
        {
            // Root item cannot have a thumbnail.
            if (item.Id.Equals(_root.Id, StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            // Get the item type.
            var itemType = GetItemType(item);

            // Folders and projects wont have thumbnails.
            if (itemType == ItemTypes.FOLDER || itemType == ItemTypes.PROJECT)
            {
                return null;
            }

            // Invalid item (ie, broken reference), return default ghosted thumbnail.
            if (itemType == ItemTypes.INVALID_ITEM)
            {
                return Resources.Warning.ToByteArray(ImageFormat.Png, maximumSize);
            }

            // If this item is a file read it's thumbnail off of the derivative service.
            if (itemType == ItemTypes.FILE)
            {
                return await GetDerivativeConnection(new ExecutionContext()).GetThumbnailAsync(item.Id, maximumSize, ShutdownCancellationToken);
            }

            // Item/Language not supported.
            return null;
        }

        /// <summary>
        /// Builds a new TranslationHelper for each call from the WIP and derivative connections; if
        /// either connection is missing, AuthenticationFailedException is thrown before any
        /// translation starts.
        /// </summary>
        public DriveDataSource.TranslationResponse TranslateItem(ExecutionContext executionContext, DriveDataSource.Item item, string translationType, string outputPath, StringProperty[] customParameters)
        {
            IWipConnection wipConn = GetWipConnection();
            IDerivativeConnection derivativeConnection = GetDerivativeConnection(new ExecutionContext());
            TranslationHelper viewablesHelper = new TranslationHelper(executionContext, wipConn, derivativeConnection);
            return viewablesHelper.TranslateItem(item, translationType, outputPath, customParameters, ShutdownCancellationToken);
        }

        /// <summary>
        /// Standard dispose pattern: releases the command helper and suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls return at once, so the command helper is disposed only once.
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                _commandHelper.Dispose();
            }
            _disposed = true;
        }

        /// <summary>
        /// Builds a name from desiredPrefix plus a random hex number in parentheses; "New Folder"
        /// with 43981 gives "New Folder (ABCD)" and with 10 gives "New Folder (A)". It retries
        /// while the name appears in existingItemsWithPrefix, ignoring case.
        /// </summary>
        public DriveDataSource.Item NewFolder(ExecutionContext context, DriveDataSource.Item parentFolder, string desiredPrefix, IEnumerable<RelativePath> existingItemsWithPrefix)
        {
            var existingNamesWithPrefix = existingItemsWithPrefix.Select(p => p.Value);
            var rand = new Random();
            string numbers = (rand.Next(0, 1 << 16)).ToString("X", CultureInfo.InvariantCulture);
            var folderName = desiredPrefix + " (" + numbers + ")";
            var loop = 0;
            // The first name plus 21 retries gives at most 22 candidates; if every one clashes,
            // ForgeCommonException is thrown and no folder is created.
            while (existingNamesWithPrefix.Contains(folderName, StringComparer.OrdinalIgnoreCase))
            {
                if (loop > 20)
                {
                    throw new ForgeCommonException("Unable to generate unique folder name");
                }

                numbers = (rand.Next(0, 1 << 16)).ToString("X", CultureInfo.InvariantCulture);
                folderName = desiredPrefix + " (" + numbers + ")";
                loop++;
            }

            return CreateFolder(context, folderName, parentFolder);
        }

        /// <summary>
        /// Only passes its own type to AppDomainCultureSingletonBase and adds no members beyond the
        /// public parameterless constructor.
        /// </summary>
        internal class AssemblyCultureSingleton : AppDomainCultureSingletonBase<AssemblyCultureSingleton>
        {
            public AssemblyCultureSingleton()
            {
            }
        }
    }
}
