/*
 * Wraps one configured data source instance as a provider, and can pair a primary provider with a
 * workspace provider that mirrors it. The constructor checks its arguments, builds the drive data
 * source, and sets up logging, a process-based working directory, an icon cache folder and core
 * services. It then runs the initializer and reads the data source information last. Root and
 * Capabilities depend on that information, so they only work once construction has finished. Item
 * lookups and child listings query the primary through the drive data source. When Workspace is
 * set, they also query the workspace and merge the two results with
 * CoreGetChildren.CombineMainAndWorkspace.
 */
using System;
using System.AddIn.Hosting;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.ServiceModel;
using Autodesk.Common;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Collections;
using Melvitia.Common.Utilities.FeatureFlags;
using Melvitia.Common.Utilities.Net;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.Server.Core.Configuration;
using Melvitia.Server.Core.DataSourceHost;
using Melvitia.Server.Core.Extensions;
using Melvitia.Server.Core.Properties;
using Melvitia.Server.Core.Utils;
using Melvitia.Server.Core.WorkspaceMonitor;
using Melvitia.Server.WorkspaceMonitor;

using ConnectivityState = Melvitia.Common.Utilities.Net.ConnectivityState;
using ILogger = Autodesk.Common.Logging.ILogger;
using Item = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item;
using IIcon = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IIcon;
using ICoreServices = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ICoreServices;

namespace Melvitia.Server.Core.Providers
{
    /// <summary>
    /// Represents a core provider
    /// </summary>
    [DebuggerDisplay("CoreProvider : {Name} - {Id}")]
    internal sealed partial class CoreProvider : ICoreProvider, IDisposable
    {
        public const string LocalStatePropertyId = "DesktopConnector.Core.LocalState";
        private const string LocalStateIconEnumId = "DesktopConnector.Core.LocalStateIconEnum";

        //do not localize
        private const string LocalStatePropertyValueCached = "Cached";
        private const string LocalStatePropertyValueConflict = "Conflict";
        private const string LocalStatePropertyValueError = "Error";
        private const string LocalStatePropertyValueModified = "Modified";
        private const string LocalStatePropertyValueNew = "New";
        private const string LocalStatePropertyValueNotCached = "Not cached";
        private const string LocalStatePropertyValueStale = "Stale";
        private const string LocalStatePropertyValueNotApplicable = "Not applicable";

        /// <summary>
        /// Provides the provider name, the root item id and the workspace location used throughout
        /// this class.
        /// </summary>
        private readonly IDataSourceInstance _configurationInstance;
        private readonly Guid _id;
        private readonly string _providerName;
        private readonly IProviderRepairer _repairer;
        private readonly string _workingDirectory;
        private readonly IEnumerable<IDataSourceBridge> _bridges;

        /// <summary>
        /// GetInventorProjectFile holds this lock, so the project file lookup and any sync it
        /// triggers run one at a time for each provider.
        /// </summary>
        private readonly object _projectFileLock = new object();

        /// <summary>
        /// Set from CreateOperationDirectory in the constructor, and later handed to the data
        /// source as the icon cache folder in InitializeMainProvider.
        /// </summary>
        private readonly string _iconCacheDirectory;

        /// <summary>
        /// Assigned at the very end of the constructor. Root and Capabilities read from it, so code
        /// that runs earlier in construction must not touch them.
        /// </summary>
        private readonly DataSourceInformation _dataSourceInformation;
        private readonly ICoreProviderRepair _repair;

        private readonly ConcurrentDictionary<Tuple<ICoreProvider, BridgeOperation>, SelectedBridgeWithProviderInformation> _selectedBridgeForWorkspace
            = new ConcurrentDictionary<Tuple<ICoreProvider, BridgeOperation>, SelectedBridgeWithProviderInformation>();

        private readonly CoreProviderDriveDataSource _driveDataSource;

        /// <summary>
        /// Stays null until the Root getter builds it on first read.
        /// </summary>
        private CoreItem _root;

        internal const string RemoveDriveCommandId = "Platform.RemoveDrive";

        /// <summary>
        /// The {Filenames} placeholder is a named structured-logging field, not a positional
        /// string.Format slot.
        /// </summary>
        private const string OperationFailedPathTooLongLogFormatMessage =
            "The operation failed due to the following paths being too long:\n {Filenames}";

        public CoreProvider(
            CoreExecutionContext executionContext,
            ProviderAddInInformation providerAddInInfo,
            IDataSourceInstance configurationInstance,
            IProviderRepairer repairer,
            IFacilities facilities,
            IEnumerable<IDataSourceBridge> bridges)
        {
            // Every check runs before any field is assigned. A missing MainProvider or Process
            // raises ArgumentOutOfRangeException on providerAddInInfo, because those are members
            // of a non-null argument rather than null arguments.
            if (providerAddInInfo == null)
            {
                throw new ArgumentNullException(nameof(providerAddInInfo));
            }

            if (providerAddInInfo.MainProvider == null)
            {
                throw new ArgumentOutOfRangeException(nameof(providerAddInInfo), "The main provider was not specified.");
            }

            if (configurationInstance == null)
            {
                throw new ArgumentNullException(nameof(configurationInstance));
            }

            if (providerAddInInfo.Process == null)
            {
                throw new ArgumentOutOfRangeException(nameof(providerAddInInfo), "The process was not specified.");
            }

            if (repairer == null)
            {
                throw new ArgumentNullException(nameof(repairer));
            }

            if (bridges == null)
            {
                throw new ArgumentNullException(nameof(bridges));
            }

            _id = providerAddInInfo.Id;
            // The drive data source is bound to this provider and its main provider. Most item,
            // sign-in, command and project file calls below go through it.
            _driveDataSource = new CoreProviderDriveDataSource(this, providerAddInInfo.MainProvider);
            Process = providerAddInInfo.Process;

            _configurationInstance = configurationInstance;
            _repairer = repairer;
            _repair = new CoreProviderRepair(this);
            Facilities = facilities;
            _bridges = bridges;

            DataSourceType = providerAddInInfo.DataSourceType;

            // Every entry from this logger carries the configuration name as ProviderName, so
            // output from several providers can be told apart. Logger is null when
            // Facilities.Logger is null.
            Logger = Facilities
                .Logger?.CreateContextLogger(
                    Tags.CoreProvider,
                    new[] { KeyValuePairUtils.CreateStringPair("ProviderName", _configurationInstance.Name) });

            InteractiveHandler = facilities?.InteractiveHandler;

            AddInName = providerAddInInfo.AddInName;
            AddInVersion = providerAddInInfo.AddInVersion;

            _providerName = _configurationInstance.Name;

            // Creates the process-based temporary directory if it is missing, then stores its
            // absolute form.
            var processWorkspace = ConfigurationSettings.GetProcessBasedTemporaryWorkingDirectory();
            if (!Directory.Exists(processWorkspace))
            {
                Directory.CreateDirectory(processWorkspace);
            }

            _workingDirectory = Path.GetFullPath(processWorkspace);

            // Runs after _workingDirectory has been assigned.
            _iconCacheDirectory = CreateOperationDirectory();

            // CoreServices must exist before InitializeMainProvider packs it into the
            // initialization information. The initializer runs before _dataSourceInformation is
            // set, so Root and Capabilities cannot be used during it.
            CoreServices = new CoreServices(this);
            var intitializer = new CoreInitializer(this);
            intitializer.Initialize(executionContext);

            // LastGetOrCreateInstance is stamped in UTC only after the information has been read
            // successfully.
            _dataSourceInformation = _driveDataSource.GetInformation(executionContext);
            LastGetOrCreateInstance = DateTime.UtcNow;
        }

        internal IProviderRepairer Repairer => _repairer;

        public IEnumerable<IDataSourceBridge> Bridges => _bridges;

        public AddInProcess Process { get; private set; }

        public IDataSourceInstance ConfigurationInstance => _configurationInstance;

        public ICoreProvider Workspace { get; set; }

        public ICoreProvider WorkspaceFor { get; set; }

        /// <summary>
        /// Workspace links a primary to its workspace, and WorkspaceFor links a workspace back to
        /// its primary. A provider counts as a workspace only when WorkspaceFor is set.
        /// </summary>
        internal bool IsWorkspace => this.WorkspaceFor != null;

        /// <summary>
        /// Gets the data source type
        /// </summary>
        public string DataSourceType { get; }

        public Guid Id => _id;

        public CoreItem Root
        {
            get
            {
                // The root is created from the data source root item on first read only. If a
                // Workspace exists at that moment, its root provider item is attached as
                // WorkspaceItem. A Workspace assigned after the first read is therefore not linked
                // to the cached root.
                if (_root == null)
                {
                    _root = CreateCoreItem(_dataSourceInformation.Root);
                    if (Workspace != null)
                    {
                        var workspaceRoot = Workspace.Root;
                        if (workspaceRoot != null)
                        {
                            _root.WorkspaceItem = workspaceRoot.ProviderItem;
                        }
                    }
                }

                return _root;
            }
        }

        public string Name => _providerName;

        /// <summary>
        /// Only a primary with a workspace uses the items-by-path cache.
        /// </summary>
        public bool UsesGetItemsByPathCache => Workspace != null;

        public string AddInName { get; private set; }
        public string AddInVersion { get; private set; }
        public DateTime LastGetOrCreateInstance { get; set; }

        /// <summary>
        /// Reading Icon forces Root to be built if it has not been already.
        /// </summary>
        public IIcon Icon => new ResultIcon(this.Root.MainItem.IconFile);

        public IInteractive InteractiveHandler { get; set; }

        private ICoreServices CoreServices { get; set; }

        public IFacilities Facilities { get; }

        public ILogger Logger { get; }

        /// <summary>
        /// True if this provider is shutting down out of its own accord (e.g. startup failure).
        /// We need individual providers to still have a way to shut down without having the whole host shutdown.
        /// </summary>
        public bool IsShuttingDown { get; set; }

        /// <summary>
        /// Read from configuration on every access, so a change to the setting is seen without
        /// rebuilding the provider.
        /// </summary>
        static int MaxPathLength => ConfigurationSettings.MaxPathLength;

        public DataSourceCapabilities Capabilities => _dataSourceInformation.Capabilities;

        /// <summary>
        /// Both monitor accessors reach through Facilities, so they require a non-null Facilities.
        /// </summary>
        private IMelvitiaWorkspaceMonitor MelvitiaWorkspaceMonitor => Facilities.MelvitiaWorkspaceMonitor;
        private IWorkspaceMonitor WorkspaceMonitor => MelvitiaWorkspaceMonitor.WorkspaceMonitor;

        #region Core proxy API

        public VirtualFileSystemType VirtualFileSystemType => VirtualFileSystemType.None;

        /// <summary>
        /// Expands environment variables in the root item id and the workspace location; for
        /// example, %TEMP%\Drive becomes the user's temp path followed by \Drive. A null workspace
        /// location stays null. The method then gathers settings, proxy, culture tag, connectivity
        /// and single sign-on data into one ProviderInitializationInformation for the drive data
        /// source.
        /// </summary>
        public void InitializeMainProvider(CoreExecutionContext executionContext, IEnumerable<ExternalMapping> diskMappings, IEnumerable<ExternalMapping> providerMappings)
        {
            var root = Environment.ExpandEnvironmentVariables(_configurationInstance.RootItem.Id);
            var workspace = _configurationInstance.WorkspaceLocation;
            workspace = workspace != null ? Environment.ExpandEnvironmentVariables(workspace) : null;

            var settingsProvider = new InstanceSettingsProvider(_configurationInstance);
            var secureSettingsProvider = new InstanceSecureSettingsProvider(_configurationInstance);
            var proxySettings = ProxyWrapper.ProxyConfiguration.ToHostViewProxySettings();
            var supportedCulture = CultureUtilities.GetSupportedCultureForCurrentLanguage();
            var supportedCultureTag = supportedCulture.IetfLanguageTag;
            var singleSignOnEnvironment = ConfigurationSettings.SingleSignOnEnvironment;
            var connectivityState = Facilities.ConnectivityManager.ConnectivityState.ToHostViewsConnectivityState();
            var offlineItemsAccessibleTime = Facilities.ConnectivityManager.OfflineItemsAccessibleTime;

            // The mapping sequences are materialized with ToArray here, so null mapping arguments
            // fail at this point.
            var initializeInformation = new ProviderInitializationInformation(
                root,
                (FolderPath)workspace,
                (FolderPath)_iconCacheDirectory,
                this.Id,
                this.Name,
                this.CoreServices,
                diskMappings.ToArray(),
                providerMappings.ToArray(),
                settingsProvider,
                secureSettingsProvider,
                proxySettings,
                supportedCultureTag,
                connectivityState,
                offlineItemsAccessibleTime,
                (AddInFramework.DataSourceProviders.HostViews.V1500.SingleSignOnEnvironment)singleSignOnEnvironment);
            
            // Only the cloned context, which carries the feature flag instructions, is passed to
            // Initialize; the caller keeps its own context.
            var featureFlagInstructions = FeatureFlagUtils.CreateAdditionalInstructions(Facilities.FeatureFlags);
            executionContext = executionContext.Clone(featureFlagInstructions);

            this._driveDataSource.Initialize(executionContext, initializeInformation);
        }

        /// <summary>
        /// Returns null when this provider has no logger, whatever the context logger is.
        /// </summary>
        public ILogger MergeLogger(CoreExecutionContext executionContext)
        {
            return Logger?.MergeLoggers(executionContext?.Logger);
        }

        /// <summary>
        /// Checks are applied in order. A primary with a workspace yields that workspace, and a
        /// workspace yields itself. A temporary disk provider yields itself. A plain primary
        /// without a workspace yields null, so callers must handle null.
        /// </summary>
        public static ICoreProvider GetWorkspaceProvider(ICoreProvider provider)
        {
            ICoreProvider workspaceProvider = null;

            if (provider.Workspace != null)
            {
                workspaceProvider = provider.Workspace;
            }
            else if (provider.WorkspaceFor != null)
            {
                workspaceProvider = provider;
            }
            else if (DataSourceHost.DataSourceHost.IsTemporaryDiskProvider(provider))
            {
                workspaceProvider = provider;
            }

            return workspaceProvider;
        }

        /// <summary>
        /// Returns the primary provider if this provider was configured
        /// as a workspace.
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        public static ICoreProvider GetPrimaryProvider(ICoreProvider provider)
        {
            var primaryProvider = provider;

            if (provider.WorkspaceFor != null)
            {
                primaryProvider = provider.WorkspaceFor;
            }

            return primaryProvider;
        }

        /// <summary>
        /// Finds the matching provider item
        /// </summary>
        /// <returns></returns>
        public Item GetMatchingProviderItem(CoreExecutionContext executionContext, CoreItem coreItem)
        {
            // So we have two types of providers : workspaces and non-workspaces. When we have a workspace, the secondary
            // represents workspace items and the GUIDs of workspace items are used in this file. In addition the secondary
            // is the root of the folder so that requesting the root ItemView of the secondary gives you the same
            // GUID that you would get if you asked for the primary item. Therefore it's important to keep track
            // of the secondary item at all times.
            if (this.WorkspaceFor != null)
            {
                // In a workspace, the item's WorkspaceItem identifies it when present. A null
                // WorkspaceItem falls back to ProviderItem, as in a primary.
                if (!coreItem.WorkspaceItem.IsNull)
                {
                    return coreItem.WorkspaceItem;
                }
            }

            return coreItem.ProviderItem;
        }

        /// <summary>
        /// Creation is delegated entirely to the repairer supplied to the constructor.
        /// </summary>
        public ICoreProvider CreateTemporaryDiskProvider(CoreExecutionContext context, string root, Guid workspaceIdToMirror, Autodesk.Common.IO.RelativePath finalDestinationRelativePath)
        {
            return _repairer.CreateTemporaryDiskProvider(context, root, workspaceIdToMirror, finalDestinationRelativePath);
        }
        #endregion

        public IDictionary<string, CoreItem> GetItemsByPaths(CoreExecutionContext executionContext, IEnumerable<string> paths)
        {
            if (paths == null)
            {
                throw new ArgumentNullException(nameof(paths));
            }
            
            // Paths are deduplicated ignoring case, so "A/b.dwg" and "a/B.dwg" are queried once,
            // under whichever spelling appears first.
            var relativePaths = paths
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .Select(p => new RelativePath(p))
                .ToArray();
            // A null result from the typed overload is treated as no items instead of failing.
            var providerItems = GetItemsByPaths(executionContext, relativePaths) ?? Array.Empty<Item>();
            if (Workspace == null)
            {
                //nothing to compare with
                return providerItems.Where(i => i.IsNull == false).ToDictionary(i => i.RelativePath.Value, i => CreateCoreItem(i));
            }

            // The workspace receives the same deduplicated relative paths. Its items are wrapped
            // with CoreItemFactory against the workspace provider, not against this one.
            var workspaceItems = Workspace.GetItemsByPaths(executionContext, relativePaths);
            var providerCoreItems = providerItems.Where(i => i.IsNull == false).Select(i => CreateCoreItem(i)).ToArray();
            var workspaceCoreItems = workspaceItems.Where(i => i.IsNull == false).Select(i => CoreItemFactory.CreateCoreItem(this.Workspace, i)).ToArray();

            // The connectivity state falls back to Online when the user settings or their state
            // are unavailable.
            var combinedResults = CoreGetChildren.CombineMainAndWorkspace(executionContext, this, providerCoreItems, workspaceCoreItems, Facilities?.UserSettings?.ConnectivityState ?? ConnectivityState.Online, false);
            return combinedResults.ToDictionary(i => i.RelativePath.Value, i => i);
        }

        /// <summary>
        /// Only a workspace, meaning one with WorkspaceFor set, screens paths for excessive length;
        /// a primary passes every path straight through.
        /// </summary>
        public Item[] GetItemsByPaths(CoreExecutionContext executionContext, RelativePath[] paths)
        {
            if (!IsWorkspace)
            {
                //we're a primary - just return the GetSubItems()
                return GetItemsByPathsInternal(executionContext, paths);
            }

            //we're a workspace - we need to see if any of these paths are too long to perform on disk
            return GetItemsByPathsWorkspace(executionContext, paths);
        }

        /// <summary>
        /// Returns one item for each input path, in input order. When no path is too long, all of
        /// them go to the data source unchanged. Otherwise only the short paths are queried, and
        /// the too-long ones come back as Item.Null.
        /// </summary>
        private Item[] GetItemsByPathsWorkspace(CoreExecutionContext executionContext, RelativePath[] paths)
        {
            var lookupPathsTooLong = paths.ToLookup(IsRelativePathTooLong);

            if (!lookupPathsTooLong[true].Any())
            {
                return GetItemsByPathsInternal(executionContext, paths);
            }

            var provider = this;
            var pathsNotTooLong = lookupPathsTooLong[false].ToArray();
            var itemsPathNotTooLong = provider.GetItemsByPathsInternal(executionContext, pathsNotTooLong);

            // Zip pairs results with the short paths by position, so it relies on the data source
            // returning one item per path, in the same order.
            var kvs = pathsNotTooLong
                .Zip(itemsPathNotTooLong, (k, v) => new {k, v});
            var lookupItemsNotTooLong = kvs.ToLookup(kv => kv.k, kv => kv.v);

            // For example, the input [a, long, b] queries [a, b] and gets [Ia, Ib], then emits
            // [Ia, Item.Null, Ib]. A duplicated path takes the first item found for it.
            var results = paths
                .Select(p => lookupItemsNotTooLong.Contains(p) ? lookupItemsNotTooLong[p].First() : Item.Null)
                .ToArray();
            return results;
        }

        private Item[] GetItemsByPathsInternal(CoreExecutionContext executionContext, RelativePath[] paths)
        {
            return this._driveDataSource.GetItemsByPaths(executionContext, paths);
        }

        /// <summary>
        /// Exposed only through the interface; it refreshes the drive data source's cache with the
        /// given items.
        /// </summary>
        void ICoreProvider.UpdateItemsByPathCache(CoreExecutionContext executionContext, IEnumerable<Item> items)
        {
            this._driveDataSource.UpdateItemsByPathCache(executionContext, items);
        }

        /// <summary>
        /// Sign-out goes through the data source first, then BounceOutOfDrive runs, and finally
        /// every mounted drive is refreshed.
        /// </summary>
        public void SignOut(CoreExecutionContext executionContext)
        {
            _driveDataSource.SignOut(executionContext);
            
            BounceOutOfDrive();

            Facilities.DriveMounter.RefreshAllDrives();
        }

        public void SignIn(CoreExecutionContext executionContext)
        {
            _driveDataSource.SignIn(executionContext);
        }

        public void SingleSignOnLoginStatusChanged(CoreExecutionContext executionContext, bool isLoggedIn)
        {
            _driveDataSource.SingleSignOnLoginStatusChanged(executionContext, isLoggedIn);
        }

        public void About(CoreExecutionContext executionContext)
        {
            _driveDataSource.About(executionContext);
        }

        /// <summary>
        /// ".dwg" is added to the configured extensions before testing. For example, [".txt",
        /// ".dwg"] returns true and an empty sequence returns false.
        /// </summary>
        public static bool IsInventorWorkflow(IEnumerable<string> fileExtensions)
        {
            Check.IsNotNull(fileExtensions, nameof(fileExtensions));

            var inventorExtensions = ConfigurationSettings.GetExtensionsRequiringProjectFile();
            inventorExtensions.Add(".dwg");

            return fileExtensions.Any(ext => inventorExtensions.Contains(ext));
        }

        /// <summary>
        /// Gets the inventor project file.
        /// </summary>
        public string GetInventorProjectFile(CoreExecutionContext executionContext, Autodesk.Common.IO.RelativePath pathOfLocationToGetProjectFileFor, IEnumerable<string> sourceFileExtensions, bool syncProjectFile)
        {
            // Both early exits return null before the lock is taken, so providers without
            // reference support never contend for it.
            if (!this.Capabilities.References)
            {
                return null;
            }

            if (!IsInventorWorkflow(sourceFileExtensions))
            {
                return null;
            }

            lock (_projectFileLock)
            {
                var inventorProjectFile = _driveDataSource.GetInventorProjectFile(executionContext, pathOfLocationToGetProjectFileFor.Value);
                // A sync happens only when all of these hold. The caller asked for it, and a
                // project file was found. The file has not yet been synced in this execution
                // context (compared ignoring case). This provider has a workspace, and the file
                // lies under the configured workspace location.
                if (syncProjectFile
                    && !string.IsNullOrEmpty(inventorProjectFile)
                    && !executionContext.SyncedInventorProjectFiles.Contains(inventorProjectFile, StringComparer.OrdinalIgnoreCase)
                    && this.Workspace != null
                    && Autodesk.Common.IO.Directory.IsDescendentOf(inventorProjectFile, this.ConfigurationInstance.WorkspaceLocation, true))
                {
                    // Add to SyncedInventorProject so that we don't sync multiple times for the same operation. There probably
                    // won't be a large number of unique project files in a collection operation so there probably isn't a reason
                    // to use a HashSet (i.e. it would be faster to iterate over a small list than it is to generate hash codes and
                    // call Equals).
                    executionContext.SyncedInventorProjectFiles.Add(inventorProjectFile);

                    // The full project file path is turned into a path relative to the workspace
                    // location. It is then looked up through the data source's cached path lookup
                    // and downloaded on demand into the workspace.
                    var inventorProjectPath = Autodesk.Common.IO.Directory.RelativePathFromFullPath(this.ConfigurationInstance.WorkspaceLocation, inventorProjectFile);
                    var itemViews = _driveDataSource.GetItemsByPathsCache(executionContext, new[] { new RelativePath(inventorProjectPath) });
                    CoreSyncHelper.Sync(executionContext, this, this.Workspace, itemViews.Select(i => CreateCoreItem(i)), SyncType.DownloadOnly, ProgressStyle.OnDemand, false);
                }

                return inventorProjectFile;
            }
        }

        /// <summary>
        /// Gets the inventor project file for a folder.
        /// </summary>
        public string GetInventorProjectFileForFilesInThisFolder(CoreExecutionContext executionContext, Autodesk.Common.IO.RelativePath pathOfLocationToGetProjectFileFor)
        {
            // Unlike GetInventorProjectFile, this skips the capability and extension checks, the
            // lock and any sync.
            return _driveDataSource.GetInventorProjectFile(executionContext, pathOfLocationToGetProjectFileFor.Value);
        }

        public CommandStatus RemoveDriveFilesAndFolders(CoreExecutionContext executionContext)
        {
            // The currently open files are joined with commas and passed to the remove command as
            // the OpenFilePaths value in a cloned context.
            var openFiles = WorkspaceMonitor.GetOpenFiles();
            var openFilesString = string.Join(",", openFiles.ToArray());
            var executionContextWithOpenFiles = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                { "OpenFilePaths", openFilesString },
            };
            var extendedExecutionContext = executionContext.Clone(executionContextWithOpenFiles);

            var commandContext = new CommandContext
            {
                ParentHwnd = executionContext.ParentWindowHandle,
            };

            var instruction = string.Format(CultureInfo.CurrentCulture, Resources.RemoveDriveDialogInstruction, this.Name);

            // Requires InteractiveHandler to be set. Answering no returns Cancelled, and no
            // command runs.
            if (!this.InteractiveHandler.AskYesNoQuestion(executionContext.ParentWindowHandle, Resources.RemoveDriveDialogCaption, instruction, Resources.RemoveDriveDialogText, Common.Contracts.Currency.IconOption.Warning))
            {
                return CommandStatus.Cancelled;
            }

            // The remove command runs on the workspace provider, not on this one, so Workspace
            // must be non-null here.
            return this.Workspace.ExecuteCommandInternal(extendedExecutionContext, RemoveDriveCommandId, commandContext).Status; 
        }

        /// <summary>
        /// Command ids such as RemoveDriveCommandId are passed straight to the drive data source.
        /// </summary>
        CommandResult ICoreProvider.ExecuteCommandInternal(CoreExecutionContext executionContext, string commandId, CommandContext commandContext)
        {
            return this._driveDataSource.ExecuteCommand(executionContext, commandId, commandContext);
        }

        #region implement CoreItem proxy methods
       
        public IEnumerable<CoreItem> GetChildren(CoreExecutionContext executionContext, CoreItem parentItem, bool containerOnly)
        {
            // Call the primary provider
            var primaryItems = CoreGetChildren.GetChildren(
                executionContext,
                this,
                parentItem,
                containerOnly,
                createFolderIfNotPresent: false);

            var syncProvider = Workspace;
            if (syncProvider == null)
            {
                return primaryItems;
            }

            // Throws before the workspace is queried when the parent's workspace path would be too
            // long.
            syncProvider.ThrowIfPathTooLong(parentItem);

            // Only the workspace query receives WriteCFile set to True, and it may create the
            // folder when it is missing.
            var wrappedContext = executionContext.Clone(
                new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
                {
                    { "WriteCFile", bool.TrueString }
                });

            var workspaceItems = CoreGetChildren.GetChildren(
                wrappedContext,
                syncProvider,
                parentItem,
                containerOnly,
                createFolderIfNotPresent: true);

            var combinedResults =
                CoreGetChildren.CombineMainAndWorkspace(
                    executionContext,
                    this,
                    primaryItems,
                    workspaceItems,
                    this.Facilities?.UserSettings?.ConnectivityState ?? ConnectivityState.Online,
                    true);


            // CreateDummyFiles receives the merged list before that list is returned.
            CreateDummyFiles(executionContext, combinedResults);

            return combinedResults;
        }
        #endregion
    }
}
