/*
 * Implements part of a service contract that a desktop shell client calls: item translation,
 * drop-menu commands, reference and project-file lookups, item lookup by remote id, project
 * listing, and starting a local HTTP endpoint for the service. Most public methods first try to
 * resolve the item's mounted drive with GetDriveFromId. When a drive is found they use the drive's
 * own facilities; otherwise they fall back to a "Legacy" path through the data-source manager and
 * core providers. Synchronous entry points block on async helpers with GetSynchronousResult.
 * Failures are either turned into MelvitiaFaultException by shared handlers or mapped to
 * Result/CommandStatus values in the returned data.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Globalization;
using System.ServiceModel;
using System.Threading;
using System.ServiceModel.Description;
using System.Reflection;
using System.Diagnostics;
using System.Net.Sockets;
using System.Net;
using System.Collections.Generic;
using Melvitia.Common.Contracts.Interfaces;
using Autodesk.Common.Logging;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Common.Utilities.Net;
using Melvitia.Core;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.FileSystem.Common.Contracts.Currency;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.Core.SubscriptionManager;
using Melvitia.Server.Core.Exceptions;
using Melvitia.Server.Core.Providers;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip.DataContracts;
using Melvitia.Server.Core.Service.ShellIntegration;
using Melvitia.Server.Core.Validators;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.VirtualFileSystem.Contracts;
using TranslationStatus = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.TranslationStatus;
using Autodesk.Common.IO;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using static Melvitia.Server.Core.Utils.Logging;
using Autodesk.Common;
using Autodesk.Extensions;
using Autodesk.Extensions.OpenTracing;
using Microsoft.Extensions.DependencyInjection;
using Melvitia.VirtualFileSystem.Contracts.ExtensionMethods;
using ConnectivityState = Melvitia.Common.Utilities.Net.ConnectivityState;
using LogType = Autodesk.Common.Logging.LogType;
using RelativePath = Autodesk.Common.IO.RelativePath;
using FilePath = Autodesk.Common.IO.FilePath;
using FolderPath = Autodesk.Common.IO.FolderPath;


namespace Melvitia.Server.Core.Service.DesktopConnectorService.vtip
{
    internal sealed partial class DesktopConnectorService : IDesktopConnectorServiceInternal
    {
        /// <summary>
        /// The Action overload is adapted to a Func and routed through the generic version, so void
        /// and value-returning calls share one exception mapping.
        /// </summary>
        private static void ExecuteAndHandleExceptions(Action action) => ExecuteAndHandleExceptions(action.ToFunc());

        /// <summary>
        ///   Executes the provided function and handles exceptions according to WCF best practices: The unhandled exception is processed and a
        /// MelvitiaFaultException is thrown.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="func"></param>
        /// <returns></returns>
        private static T ExecuteAndHandleExceptions<T>( Func<T> func )
        {
            // ProviderException and ExpectedException are caught before the general case so they
            // get their own fault mapping. Any other exception is logged and then turned into a
            // MelvitiaFaultException, so callers of the service only ever see that fault type.
            try
            {
                return func();
            }
            catch(ProviderException exception)
            {
                // The handler's return value is thrown here, and callerMemberName is this
                // wrapper's name rather than the public operation's name.
                throw HandleProviderExceptions(ex: exception, callerMemberName: nameof(ExecuteAndHandleExceptions));
            }
            catch(ExpectedException exception)
            {
                throw HandleExpectedException(exception);
            }
            catch(Exception e) //(1) handle all exceptions
            {
                // The exception is logged before it is converted, so the original type and stack
                // reach the log even though the caller only gets the fault.
                ProcessException(ex: e, callerMemberName: nameof(ExecuteAndHandleExceptions));
                throw CreateMelvitiaFaultExceptionFromException(e);
            }
        }

        /// <summary>
        /// The calling thread blocks until the task completes. Whatever GetSynchronousResult throws
        /// is raised inside the wrapped func, so it goes through the same fault mapping as
        /// synchronous failures.
        /// </summary>
        private static T ExecuteAndHandleExceptionsSyncOverAsync<T>( Func<Task<T>> funcAsync ) =>
            ExecuteAndHandleExceptions(func: () => funcAsync().GetSynchronousResult());

        /// <summary>
        /// Argument checks happen outside the try block, so invalid input escapes as
        /// ArgumentNullException. Any failure while resolving the item or calling the provider is
        /// logged and becomes a Result.Unknown entry instead.
        /// </summary>
        private TranslationResult TranslateItem( ExecutionContext ctx, TranslationItem tranItem )
        {
            if(ctx == null)
            {
                throw new ArgumentNullException(paramName: nameof(ctx));
            }
            // One check covers a null item, a null ItemId, an empty TranslationType and an empty
            // OutputPath, and all of them report paramName "tranItem". The later code relies on
            // all four being present.
            if((tranItem == null) || (tranItem.ItemId == null) || string.IsNullOrEmpty(value: tranItem.TranslationType) || string.IsNullOrEmpty(value: tranItem.OutputPath))
            {
                throw new ArgumentNullException(paramName: nameof(tranItem));
            }

            try
            {
                CoreItem item = CoreItemFromIdOrThrow(ctx, tranItem.ItemId, nameof(TranslateItem));
                ICoreProvider provider = GetProviderById(item.DataSourceId);

                // Logging is skipped when AdpLogger is null. The provider call that follows
                // converts CustomParameters to host-view KeyValuePairs and passes an empty
                // sequence when they are null.
                AdpLogger?.Command("Platform.TranslateItem", provider.AddInName, ctx.ExternalApplicationId);
                //Get the add-in we're requesting to processs the item
                TranslationResponse response = provider.TranslateItem(ctx.ToCoreExecutionContext(_facilities.ProcessManager), item, tranItem.TranslationType, tranItem.OutputPath, tranItem.CustomParameters?.Select(i => new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.KeyValuePair(i.Key, i.Value)).ToArray() ?? Enumerable.Empty<Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.KeyValuePair>());

                // Provider status is translated into the service's Result enum. For example,
                // TranslationStatus.ItemNotFound becomes Result.ItemNotFound, and any status not
                // listed here becomes Result.Unknown.
                Result result = response.Status switch
                {
                    TranslationStatus.Success       => Result.Success,
                    TranslationStatus.DriveOffline  => Result.DriveOffline,
                    TranslationStatus.ItemNotFound  => Result.ItemNotFound,
                    TranslationStatus.NotSupported  => Result.NotSupported,
                    _ => Result.Unknown,
                };

                return new TranslationResult
                {
                    ItemId = tranItem.ItemId,
                    LocalPath = response.LocalPath,
                    ItemResult = result
                };
            }
            catch(Exception e)
            {
                // The exception is swallowed after logging. The caller still gets its ItemId back,
                // together with Result.Unknown and a null LocalPath, so it can tell which item
                // failed.
                ProcessException(ex: e, callerMemberName: nameof(TranslateItem));
                return new TranslationResult
                {
                    ItemId = tranItem.ItemId,
                    ItemResult = Result.Unknown,
                    LocalPath = null
                };
            }
        }

        public Common.Utilities.Process.ProcessData GetProcessInformation(int processId)
        {
            // The bool from TryGet is not checked, so for an unknown process id the caller
            // receives whatever the out parameter holds in that case.
            _facilities.ProcessManager.TryGet(processId, out Common.Utilities.Process.ProcessData processData);
            return processData;
        }

        private (bool, string) GetInventorProjectFileForImport(nint parentWindowHandle, IEnumerable<string> filesToImport)
        {
            // The raw path strings are wrapped as FilePath for the resolver, and the parent window
            // handle is passed along so the resolver has an owner window.
            var results = _facilities.InventorProjectResolver.GetInventorProjectFile(
                filesToImport.Select( fileStr => new Autodesk.Common.IO.FilePath(fileStr)),  parentWindowHandle);

            // The first element is the resolver's success flag. A null project path is returned as
            // a null string rather than throwing.
            return (results.Item1, results.Item2?.Value);
        }

        /// <summary>
        /// Uploads local files by creating a temporary disk provider rooted at rootOfSourceFiles
        /// and sending its items to destinationContainer. Returns null, with items possibly empty,
        /// when the project selection is cancelled or none of the relative paths resolve.
        /// Cancellation through progressMonitor surfaces as OperationCanceledException.
        /// </summary>
        private CoreSendToResult SendToProviderUsingTemporaryDiskProvider(
            CoreExecutionContext executionContext,
            ICoreProvider destinationProvider,
            CoreItem destinationContainer,
            CoreProvider.CoreProgressMonitor progressMonitor,
            IShellNotifier shellNotifier,
            HashSet<string> fullPathOfFilesToCopy,
            string rootOfSourceFiles,
            HashSet<string> relativePathOfFilesToCopy,
            out List<CoreItem> items )
        {
            // Share the temporary disk provider (And its bridge connection) for all these uploads so only one progress popup will be shown
            using ICoreProvider temporaryDiskProvider = m_dataSourceManager.CreateTemporaryDiskProvider(executionContext, rootOfSourceFiles, destinationProvider.Id, new RelativePath(destinationContainer.RelativePath));

            // The finally block makes sure Shutdown runs on every exit path, including the early
            // null returns and cancellation, before the using declaration disposes the provider.
            try
            {
                // Checking cancellation here stops the work before any project-file dialog can be
                // shown.
                progressMonitor.CancellationToken.ThrowIfCancellationRequested();

                items = new List<CoreItem>();

                string inventorProjectFile = null;
                // The performance log scope times only the project-file resolution, including any
                // time spent waiting on user interaction inside the resolver.
                using (executionContext.Logger?.CreatePerformanceLog(logType: LogType.Info, tags: ["PerformanceData", "UX"], customProperties: null, messageTemplate: "UX: GetInventorProjectFile"))
                {
                    // A project file is resolved only when the destination reports the References
                    // capability; otherwise inventorProjectFile stays null in the send options.
                    if(destinationProvider.Capabilities.References)
                    {
                        var results = GetInventorProjectFileForImport(executionContext.ParentWindowHandle, fullPathOfFilesToCopy);
                        bool success = results.Item1;
                        inventorProjectFile = results.Item2;

                        // If the user canceled the selection dialog, return null to skip the export to server
                        if(!success)
                            return null;
                    }
                }

                // The relative paths are resolved against the temporary provider's root,
                // rootOfSourceFiles, not against the destination.
                IDictionary<string, CoreItem> coreItems = temporaryDiskProvider.GetItemsByPaths(executionContext, relativePathOfFilesToCopy);

                // A null or empty lookup result aborts the send. The out list has already been
                // created, so callers see an empty list rather than null.
                if((coreItems == null) || !coreItems.Any())
                {
                    // Some files probably locked, or missing
                    return null;
                }

                items.AddRange(coreItems.Values);

                // A second cancellation check sits between the possibly slow item lookup and the
                // upload itself.
                progressMonitor.CancellationToken.ThrowIfCancellationRequested();

                // Since this is actually sent to multiple files, we cannot set the icon here.
                if(items.Count == 1)
                {
                    // A job thumbnail is set only when exactly one item is sent.
                    progressMonitor.SetJobThumbnail(temporaryDiskProvider, items[0]);
                }

                // The command context carries no selected items; the items to send are passed to
                // SendToProvider separately.
                CoreCommandContext coreContext = new CoreCommandContext(new CoreItem[0], null, parentHwnd: executionContext.ParentWindowHandle, null, true);

                // The caller's notifier is wrapped together with the destination provider. A null
                // notifier stays null, so no shell notifications are made.
                ShellNotifierAdjusterForWorkspaceItems adjustedShellNotifier = (shellNotifier != null) ? new ShellNotifierAdjusterForWorkspaceItems(shellNotifier, destinationProvider) : null;
                // The caller's progress monitor is chained into the send, so upload progress
                // reports into it. The destination container becomes the mapping root, and the
                // resolved project file (possibly null) is handed on.
                CoreSendToOptions options = new CoreSendToOptions
                {
                    ChainedProgressMonitor = progressMonitor,
                    ShellNotifier = adjustedShellNotifier,
                    InventorProjectFile = inventorProjectFile,
                    BubbleGatheringReferencesErrors = true,
                    BlockExit = true,
                    Mappings =
                    {
                        DestinationRootFolder = destinationContainer
                    },
                    WillCheckForOverwrites = true,
                };
                // Items are sent into the destination provider's workspace. The result of that
                // send is this method's result on success.
                return temporaryDiskProvider.SendToProvider(executionContext, coreContext, destinationProvider.Workspace, items, options);
            }
            finally
            {
                // Shutdown is called explicitly here, in addition to the disposal done by the
                // using declaration.
                temporaryDiskProvider.Shutdown(executionContext, false);
            }
        }

        /// <summary>
        /// Hosts the supplied service object on a loopback port over a WCF web HTTP binding.
        /// Returns a fresh GUID token and the endpoint's listen URI; any failure is logged and
        /// rethrown as MelvitiaFaultException.
        /// </summary>
        public DesktopConnectorWebServiceInfo StartWebService( ExecutionContext executionContext, Type iDesktopConnectorServiceType, object iDesktopConnectorService )
        {
            Check.IsNotNull(executionContext, nameof(executionContext));

            DesktopConnectorWebServiceInfo StartWebServiceInternal()
            {
                int port = GetAvailablePort();

                // This ServiceHost constructor takes an object instance, so that single instance
                // handles every request on the endpoint.
                ServiceHost host = new ServiceHost(iDesktopConnectorService, new Uri($"http://localhost:{port}"));

                // Exact host name comparison is used, and incoming messages are limited to 5242880
                // bytes, which is 5 × 1024 × 1024.
                WebHttpBinding binding = new WebHttpBinding
                {
                    HostNameComparisonMode = HostNameComparisonMode.Exact,
                    MaxReceivedMessageSize = 5242880//5 MB
                };
                // Neither client nor proxy credentials are requested at the transport level.
                binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
                binding.Security.Transport.ProxyCredentialType = HttpProxyCredentialType.None;

                ServiceEndpoint endpoint = host.AddServiceEndpoint(iDesktopConnectorServiceType, binding, "DesktopConnector");

                WebHttpBehavior httpBehavior = new WebHttpBehavior();
                endpoint.EndpointBehaviors.Add(httpBehavior);
                // CORS handling is added as an endpoint behavior after the web HTTP behavior.
                endpoint.EndpointBehaviors.Add(new CorsHelper());

                // Open is where the port is actually bound. A SocketException thrown from here is
                // what the retry below handles.
                host.Open();

                // The token is a new GUID in "D" format (32 hex digits in 8-4-4-4-12 groups),
                // formatted with the invariant culture.
                return new DesktopConnectorWebServiceInfo(token: Guid.NewGuid().ToString(format: "D", provider: CultureInfo.InvariantCulture), endpoint: endpoint.ListenUri);
            }

            try
            {
                //try to start a web service 
                try
                {
                    // The whole setup is attempted at most twice. The retry picks a new port, and
                    // a second SocketException falls through to the general handler.
                    return StartWebServiceInternal();
                }
                catch(SocketException)    //If could not get "free socket" to listen (may be from race condition) , repeat trying
                {
                    executionContext?.Logger?.Log(LogType.Info, "Failed to get socket, trying again");
                    return StartWebServiceInternal();
                }
            }
            catch(Exception e) //(1) handle all exceptions
            {
                // Every other failure, including a failed retry, is logged and converted to a
                // fault for the caller.
                ProcessException(ex: e, callerMemberName: nameof(StartWebService));
                throw CreateMelvitiaFaultExceptionFromException(e);
            }
        }

        /// <summary>
        /// Binding port 0 on the loopback address lets the operating system choose a free port,
        /// which is read back from the listener's endpoint. The listener is stopped before the
        /// service host binds, so the port is free but not reserved in between; that gap is why
        /// StartWebService retries on SocketException.
        /// </summary>
        private static int GetAvailablePort()
        {
            TcpListener tcpListener = new TcpListener(IPAddress.Loopback, 0);
            tcpListener.Start();

            int port = ((IPEndPoint)tcpListener.LocalEndpoint).Port;
            tcpListener.Stop();
            return port;
        }



        /// <summary>
        ///   Gets the inventor project file for files in this folder, used by viewer "import".
        /// </summary>
        /// <param name="executionContext"></param>
        /// <param name="itemId"></param>
        /// <returns></returns>
        public string GetInventorProjectFileForFilesInThisFolder( ExecutionContext executionContext, ItemId itemId )
        {
            // Items on a mounted drive are resolved through the drive; anything else falls back to
            // the legacy provider lookup, which uses executionContext.
            Check.IsNotNull(itemId, nameof(itemId));

            IMountedDrive driveFromId = GetDriveFromId(itemId);
            if(driveFromId == null)
                return GetInventorProjectFileForFilesInThisFolderLegacy(executionContext, itemId);

            return GetInventorProjectFileForFilesInThisFolder(driveFromId, itemId);
        }

        /// <summary>
        /// The item id is converted to a file path on the drive, and the drive looks up the project
        /// file from its workspace paths. When none is found the result is null.
        /// </summary>
        private static string GetInventorProjectFileForFilesInThisFolder( IMountedDrive drive, ItemId itemId )
        {
            Check.IsNotNull(drive, nameof(drive));

            FilePath relFilePath = itemId.ToFilePath(drive);
            FilePath inventorProject = drive.GetInventorProjectFromWorkspacePaths(relFilePath);

            return inventorProject?.Value;
        }

        private string GetInventorProjectFileForFilesInThisFolderLegacy( ExecutionContext executionContext, ItemId itemId )
        {
            // Throws when the id does not map to a core item. The provider is then chosen by the
            // item's DataSourceId and queried with the item's relative path.
            CoreItem providerItem = CoreItemFromIdOrThrow(executionContext.ToCoreExecutionContext(_facilities.ProcessManager), itemId, nameof(GetInventorProjectFileForFilesInThisFolderLegacy));

            ICoreProvider provider = m_dataSourceManager.ProviderById(providerItem.DataSourceId);

            return provider.GetInventorProjectFileForFilesInThisFolder(executionContext.ToCoreExecutionContext(_facilities.ProcessManager), new RelativePath(providerItem.RelativePath));
        }

        public bool ValidateExternalProcess(int processID) => _processValidator.Validate(processID);
        /// <summary>
        /// The version is read from the file version resource of the executing assembly's file on
        /// disk.
        /// </summary>
        public string GetVersion() => FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;

        /// <summary>
        /// Returns one result per input id, in input order, each echoing its ServerId. The drive is
        /// looked up once and shared by all ids.
        /// </summary>
        public IEnumerable<ServerIdToItemResult> GetItemsByServerId(ExecutionContext executionContext, Guid driveId, IEnumerable<ServerId> serverIds)
        {
            Check.IsNotNull(serverIds, nameof(serverIds));

            List<ServerIdToItemResult> results = new List<ServerIdToItemResult>();

            IMountedDrive drive = _driveSelector.FindDriveByInstanceId(driveId);

            foreach (ServerId serverId in serverIds)
            {
                Item item = null;
                Result result = Result.ItemNotFound;

                // When the drive is missing, every id is reported as DriveNotFound and no lookup
                // is attempted.
                if (drive == null)
                {
                    result = Result.DriveNotFound;
                }
                else if (string.IsNullOrWhiteSpace(serverId.Id) ||
                    string.IsNullOrWhiteSpace(serverId.CollectionId) ||
                    string.IsNullOrWhiteSpace(serverId.SpaceId) ||
                    string.IsNullOrWhiteSpace(serverId.WipUrn))
                {
                    // Id, CollectionId, SpaceId and WipUrn must all be non-blank, even though only
                    // WipUrn is used for the lookup. Whitespace-only values count as blank here.
                    result = Result.NotSupported;
                }
                else
                {
                    // A missing item leaves the initial ItemNotFound result and a null Item.
                    IFileSystemObjectInformation audioItem = drive.GetItemByServerId(serverId.WipUrn);

                    if (audioItem != null)
                    {
                        item = audioItem.ToVtipItem(drive);
                        result = Result.Success;
                    }
                }

                results.Add(
                    new ServerIdToItemResult(result, serverId, item)
                );
            }

            return results;
        }

        /// <summary>
        /// Follows the same per-id pattern as GetItemsByServerId. The difference is that HubID,
        /// ProjectId and WipUrn are tested with IsNullOrEmpty, so whitespace-only values pass the
        /// check and go to the lookup.
        /// </summary>
        public IEnumerable<ForgeIdToItemResult> GetItemsByForgeId(ExecutionContext executionContext, Guid driveId, IEnumerable<ForgeId> forgeIds)
        {
            Check.IsNotNull(forgeIds, nameof(forgeIds));

            List<ForgeIdToItemResult> results = new List<ForgeIdToItemResult>();

            IMountedDrive drive = _driveSelector.FindDriveByInstanceId(driveId);

            foreach (ForgeId forgeId in forgeIds)
            {
                Result result = Result.ItemNotFound;
                Item item = null;

                if (drive == null)
                {
                    result = Result.DriveNotFound;
                }
                else if (String.IsNullOrEmpty(forgeId.HubID) || String.IsNullOrEmpty(forgeId.ProjectId) || String.IsNullOrEmpty(forgeId.WipUrn))
                {
                    result = Result.NotSupported;
                }
                else
                {
                    IFileSystemObjectInformation audioItem = drive.GetItemByServerId(forgeId.WipUrn);

                    if (audioItem != null)
                    {
                        item = audioItem.ToVtipItem(drive);
                        result = Result.Success;
                    }
                }

                results.Add(new ForgeIdToItemResult(result, forgeId, item));
            }

            return results;
        }

        /// <summary>
        /// Lists the drop menu for files dropped onto a container. A container on no mounted drive
        /// yields an empty list, while a drive with no dropped file paths throws ArgumentException.
        /// The drive check runs first, so it decides the outcome when both apply.
        /// </summary>
        public IEnumerable<Command> GetDropCommands( ExecutionContext commandContext, ClipboardDataObject clipboardData, ItemId container )
        {
            Check.IsNotNull(commandContext, nameof(commandContext));
            Check.IsNotNull(container, nameof(container));
            Check.IsNotNull(clipboardData, nameof(clipboardData));

            IMountedDrive drive = GetDriveFromId(container);
            if(drive == null)
                return Array.Empty<Command>();

            if(clipboardData.PublicFilePaths is not {Count: > 0})
            {
                throw new ArgumentException("clipboardData.PublicFilePaths is null or Empty");
            }

            FolderPath driveLocation = drive.GetWorkspaceLocation();
            // The container id is resolved to a folder under the drive's workspace location, and
            // the drop menu is computed for that target folder.
            FolderPath container0 = container.ToFolderPath( driveLocation);
            List<FileSystemPath> sourceFilePaths = clipboardData.PublicFilePaths.Select(f => new FileSystemPath(f)).ToList();
            IEnumerable<IMenuOption> menuOptions = drive.DropMenuFacilitator.GetDropMenus(sourceFilePaths, container0);
            return ConvertMenuOptionsToCommands(menuOptions);
        }

        /// <summary>
        /// Turns "Separator" options into a group-start flag on the next real command. For example,
        /// [A, Separator, B, C] becomes A(false), B(true), C(false). Consecutive separators act as
        /// one, and a trailing separator produces nothing.
        /// </summary>
        private static IEnumerable<Command> ConvertMenuOptionsToCommands( IEnumerable<IMenuOption> menuOptions )
        {
            // initialize show separator param to false
            bool isBeginningOfGroup = false;
            List<Command> commands = new List<Command>();
            // The lambda updates the captured flag, so it depends on the sequence being enumerated
            // once and in order, which AddRange does.
            commands.AddRange(menuOptions.Select( menuOption =>
            {
                if(menuOption.Id == "Separator")
                {
                    isBeginningOfGroup = true;
                    return null;
                }
                Command command = CreateCommandFromMenuOption(menuOption, isBeginningOfGroup);
                // reset separator.
                isBeginningOfGroup = false;
                return command;
            }).WhereNotNull()
            );

            return commands;
        }

        private static Command CreateCommandFromMenuOption( IMenuOption menuOption, bool isBeginningOfGroup )
        {
            // Each command has an empty child array, so drop menus are flat. Its Id is the menu
            // option id, which ExecuteDropCommand later passes back to the drive.
            return new Command(menuOption.Id, menuOption.DisplayName, null, Array.Empty<Command>(), false, menuOption.IsChecked, false, isBeginningOfGroup);
        }

        public IEnumerable<ReferencedItem> GetReferences(ExecutionContext executionContext, ItemId parentId)
        {
            Check.IsNotNull(parentId, nameof(parentId));

            IMountedDrive drive = GetDriveFromId(parentId);
            // The mounted-drive path blocks on the async lookup; otherwise the legacy
            // cloud-reference lookup is used.
            if(drive != null)
                return GetReferenceAsync(parentId: parentId, drive: drive).GetSynchronousResult();
            return GetReferencesLegacy(executionContext, parentId);

        }

        private static async Task<IEnumerable<ReferencedItem>> GetReferenceAsync( ItemId parentId, IMountedDrive drive )
        {
            // The lookup is given CancellationToken.None, so it cannot be cancelled from here. The
            // results are materialized once before they are mapped.
            IReferencedItemInfoResult[] results = (await drive.GetReferencedItemsAsync(parentId.ToFilePath(drive), CancellationToken.None).ConfigureAwait(false)).ToArray();

            return results.Select(item => CreateReferencedItem(drive, item)).ToList();
        }

        private IEnumerable<ReferencedItem> GetReferencesLegacy(ExecutionContext executionContext, ItemId parentId)
        {
            // Throws when the parent id does not resolve. The provider found here is used to build
            // the shell items of every child.
            CoreItem parentItem = CoreItemFromIdOrThrow(executionContext, parentId, nameof(GetReferencesLegacy));
            ICoreProvider provider = m_dataSourceManager.ProviderById(parentItem.DataSourceId);

            IEnumerable<CloudReferenceResult> allCloudReferences = GetCloudReferences(executionContext, parentId);

            IEqualityComparer<ItemId> itemIdValueComparer = ItemId.Comparer.ValueComparer;

            // References whose child id equals the parent id, compared by value, are dropped. Each
            // remaining child is resolved with CoreItemFromIdOrThrow, so a single unresolvable
            // child fails the whole call. Every returned entry is marked Success.
            return allCloudReferences
                .Where( item => !itemIdValueComparer.Equals(item.ChildItemId, item.ParentItemId) )
                .ToList()
                .Select( r =>
                {
                    string providerId = provider.Id.ToString("D");
                    string projectPath = null;

                    return new ReferencedItem(Result.Success, ShellItemFromCoreItem(provider, CoreItemFromIdOrThrow(executionContext, r.ChildItemId, nameof(GetReferencesLegacy))), r.ReferenceId, r.HasPathChanged);
                })
                .ToList();
        }

        /// <summary>
        /// Two items count as being in the same project when the first two segments of their
        /// relative paths match, ignoring case, with '/' and '\' both treated as separators. For
        /// example, "a/b/c.txt" and "A\B\d" match, "a/b" and "a/c/x" do not, and any path with
        /// fewer than two segments gives false.
        /// </summary>
        private static bool IsCoreItemsInSameProject(CoreItem firstCoreItem, CoreItem secondCoreItem)
        {
            Check.IsNotNull(firstCoreItem, nameof(firstCoreItem));
            Check.IsNotNull(secondCoreItem, nameof(secondCoreItem));

            string firstItemRelativePath = firstCoreItem.RelativePath.Value;
            string secondItemRelativePath = secondCoreItem.RelativePath.Value;

            if (string.IsNullOrEmpty(firstItemRelativePath) || string.IsNullOrEmpty(secondItemRelativePath))
            {
                return false;
            }

            string[] firstItemRelativePathSegments =
                firstItemRelativePath.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
            string[] secondItemRelativePathSegments =
                secondItemRelativePath.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);

            // We need at least 2 segments to compare the first two path segments
            if (firstItemRelativePathSegments.Length < 2 || secondItemRelativePathSegments.Length < 2)
            {
                return false;
            }

            // Compare the first two segments (case-insensitive)
            return string.Equals(firstItemRelativePathSegments[0], secondItemRelativePathSegments[0],
                    StringComparison.OrdinalIgnoreCase) &&
                   string.Equals(firstItemRelativePathSegments[1], secondItemRelativePathSegments[1],
                    StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        ///   Executes the drop command.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="command"></param>
        /// <param name="clipboardData"></param>
        /// <param name="container"></param>
        /// <returns></returns>
        public CommandResult ExecuteDropCommand( ExecutionContext context, Command command, ClipboardDataObject clipboardData, ItemId container )
        {
            // A plain drop is a drop without the move effect: moveFiles is false.
            return ExecuteDropCommandWithMoveEffect(context, command, clipboardData, container, false);
        }

        public CommandResult ExecuteDropCommandWithMoveEffect( ExecutionContext context, Command command, ClipboardDataObject clipboardData, ItemId container, bool moveFiles )
        {
            Check.IsNotNull(context, nameof(context));
            Check.IsNotNull(command, nameof(command));
            Check.IsNotNull(clipboardData, nameof(clipboardData));
            Check.IsNotNull(container, nameof(container));

            // A container on no mounted drive is reported as a Failure status rather than an
            // exception.
            IMountedDrive drive = GetDriveFromId(container);
            if (drive == null)
                return new CommandResult {Status = CommandStatus.Failure};

            return ExecuteDropCommandWithMoveEffect( drive, command, clipboardData, container, moveFiles );
        }

        private CommandResult ExecuteDropCommandWithMoveEffect( IMountedDrive drive, Command command, ClipboardDataObject clipboardData, ItemId container, bool moveFiles )
        {
            // Unlike GetDropCommands, missing file paths produce a Failure result here rather than
            // an ArgumentException.
            if (clipboardData.PublicFilePaths is not {Count: > 0})
                return new CommandResult { Status = CommandStatus.Failure };


            FolderPath driveLocation = drive.GetWorkspaceLocation();
            FolderPath container0 = container.ToFolderPath(driveLocation);
            FileSystemPath[] sourceFilePaths = clipboardData.PublicFilePaths.Select(f => new FileSystemPath(f)).ToArray();
            // The drive's facilitator runs the command chosen from the menu by its Id. Its bool
            // result is the only thing mapped into the returned status.
            bool success = drive.DropMenuFacilitator.TryExecuteDropCommand( command.Id, sourceFilePaths, container0, moveFiles );
            return new CommandResult { Status = success ? CommandStatus.Success : CommandStatus.Failure };
        }

        public ProjectsResponse GetProjects( ExecutionContext executionContext, Guid? driveId = null )
            => GetProjectsAsync(driveId).GetSynchronousResult();

        private async Task<ProjectsResponse> GetProjectsAsync( Guid? driveId = null )
        {
            try
            {
                // When the connectivity manager reports offline, an empty DriveOffline response is
                // returned before any drive or project lookup.
                if (_facilities.ConnectivityManager.ConnectivityState == ConnectivityState.Offline)
                {
                    return new ProjectsResponse(Array.Empty<Project>(), Array.Empty<Hub>(), Result.DriveOffline);
                }

                string driveType = GetDriveTypeForFiltering(driveId);

                // A drive id that was supplied but has no resolvable drive type gives
                // DriveNotFound. Without a drive id, the call continues with whatever
                // GetDriveTypeForFiltering returns.
                if (driveId.HasValue && driveType == null)
                {
                    return CreateErrorProjectResponse( Result.DriveNotFound );
                }

                return await GetProjectsInternalAsync(driveId).ConfigureAwait(continueOnCapturedContext: false);
            }
            // User is not logged in
            catch(ProviderException e) when (e.IsAuthenticationError)
            {
                // Provider authentication errors are reported as NotLoggedIn rather than thrown.
                return CreateErrorProjectResponse( Result.NotLoggedIn );
            }
            // User is not logged in
            catch (ExpectedException e) when(e.ErrorCode is not null && e.ErrorCode.Equals("401", StringComparison.OrdinalIgnoreCase))
            {
                // An ExpectedException whose error code is "401" (compared ignoring case) is also
                // treated as not logged in.
                return CreateErrorProjectResponse( Result.NotLoggedIn );
            }
            // Unknown error
            catch(Exception e) when(e is IExpectedException)
            {
                // Only exceptions implementing IExpectedException are mapped to Unknown. Any other
                // exception propagates out of GetProjects.
                return CreateErrorProjectResponse( Result.Unknown );
            }
        }

        /// <summary>
        /// Every error response carries empty project and hub lists alongside the result code.
        /// </summary>
        private static ProjectsResponse CreateErrorProjectResponse( Result result )
        {
            return new ProjectsResponse(Array.Empty<Project>(), Array.Empty<Hub>(), result);
        }

        private async Task<ProjectsResponse> GetProjectsInternalAsync( Guid? driveId = null )
        {
            // Projects and hubs are fetched one after the other with the same drive-type filter. A
            // single subscription snapshot is shared by both mappings, so projects and hubs are
            // built from the same subscription state.
            string driveTypeForFiltering = GetDriveTypeForFiltering(driveId);
            IEnumerable<IProject> projectsEnumerable = await _projectManager.GetProjectsAsync(driveTypeForFiltering).ConfigureAwait(continueOnCapturedContext: false);
            IEnumerable<IHub> hubs = await _projectManager.GetHubsAsync(driveTypeForFiltering).ConfigureAwait(continueOnCapturedContext: false);

            var allSubscriptions = _subscriptionManager.GetAll();

            List<Project> projects = new List<Project>();
            // Archived projects are excluded before conversion; hubs are passed to GetHubsInternal
            // without that filter.
            projects.AddRange(projectsEnumerable.Where(p => !p.Archived).Select(p => CreateProject(p, allSubscriptions)));

            return new ProjectsResponse( projects, GetHubsInternal(hubs, allSubscriptions), Result.Success );
        }

    }
}
