/*
 * Builds context-menu command lists for selected items, for blank space and for the root node, and
 * wraps a replaceable drive data source so that most calls go through RetryableProviderCall with a
 * per-call single sign-on requirement. GetCommands starts from the caller's commands and
 * classifies the selection with CalculateSelectionInformation. It then inserts or appends Open,
 * Update, Clear cache, Download, New folder, Delete and Rename according to capabilities,
 * connectivity and configuration. The list is handed to the provider's GetCommandsInternal only
 * when every selected item belongs to this provider. CoreProviderDriveDataSource forwards each
 * operation to its main provider and casts it to workspace or offline interfaces where those
 * operations need them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Common.Logging;
using Autodesk.Common.Windows.Extensions;
using Autodesk.Common.Windows.Imaging;
using Autodesk.Extensions;
using Autodesk.Extensions.OpenTracing;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.Branding;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Collections;
using Melvitia.Common.Utilities.Net;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.Server.Core.Properties;
using Melvitia.Server.Core.Utils;
using Melvitia.Server.WorkspaceMonitor;
using Newtonsoft.Json;
using ConnectivityState = Melvitia.Common.Utilities.Net.ConnectivityState;
using LogType = Autodesk.Common.Logging.LogType;

namespace Melvitia.Server.Core.Providers
{
    internal sealed partial class CoreProvider : ICoreProvider, IDisposable
    {
        internal partial class CoreProviderCommands
        {
            /// <summary>
            /// Selection categories stored in ContextSelectionInformation.SelectionType.
            /// IsOpenEnabled compares by equality, so only a value exactly equal to Main, Workspace
            /// or Both enables Open; None or any combined value such as Main | Workspace disables
            /// it.
            /// </summary>
            [Flags]
            private enum ItemSelectionSet
            {
                None = 0,
                Main = 1 << 0,
                Workspace = 1 << 1,
                Both = 1 << 2
            }

            /// <summary>
            /// Summary of the current selection produced by CalculateSelectionInformation and read
            /// by GetCommands and IsOpenEnabled to decide which commands appear and whether they
            /// are enabled.
            /// </summary>
            private sealed class ContextSelectionInformation
            {
                public bool IsWhiteSpace { get; set; }
                public bool FoldersInSelectionSet { get; set; }
                public bool FilesInSelectionSet { get; set; }
                public ItemSelectionSet SelectionType { get; set; }
            }

            /// <summary>
            /// Gets a list of commands based on the provided context.
            /// </summary>
            /// <param name="executionContext">The current execution context.</param>
            /// <param name="context">The context in which the command will be executed.</param>
            /// <param name="existingCommands">A list of existing commands that this method will add to, if any.</param>
            /// <returns>An array of the commands that meet the criteria of the context.</returns>
            public Command[] GetCommands(CoreExecutionContext executionContext, CoreCommandContext context,
                IEnumerable<Command> existingCommands)
            {
                // Computed up front but used only at the final hand-off to GetCommandsInternal; it
                // carries each item's MainItem rather than the core item itself.
                var providerContext = CoreCommandContextToProviderCommandContext(context);

                var capabilities = _provider.Capabilities;

                var commands = new List<Command>();

                // A null or empty sequence adds nothing, so callers may pass null.
                if (existingCommands != null && existingCommands.Any())
                {
                    commands.AddRange(existingCommands);
                }

                var contextIdentifier = CalculateSelectionInformation(context);

                // MergeLogger may return null, in which case the null-conditional call skips
                // logging entirely.
                _provider.MergeLogger(executionContext)?.Log(LogType.Info,
                    new[]
                    {
                        KeyValuePairUtils.CreateStringPair("IsWhitespace", contextIdentifier.IsWhiteSpace),
                        KeyValuePairUtils.CreateStringPair("FilesInSelectionSet",
                            contextIdentifier.FilesInSelectionSet),
                        KeyValuePairUtils.CreateStringPair("FoldersInSelectionSet",
                            contextIdentifier.FoldersInSelectionSet)
                    },
                    "CoreProviderCommands.GetCommands for a selection set of {SelectionType}",
                    contextIdentifier.SelectionType.ToString());


                // Item selections get per-item commands; the else branch handles a click on blank
                // space, where only New folder can be added.
                if (!contextIdentifier.IsWhiteSpace)
                {
                    // Normal CoreItem context menu requests
                    var commandText = Resources.CommandTextOpen;

                    // Enablement of Open depends on the selection kind, on whether files and
                    // folders are mixed, on the folder count and on any .zip file; see
                    // IsOpenEnabled.
                    var openEnabled = IsOpenEnabled(contextIdentifier, context);
                    // A folder selection uses the "Explore" id with the same Open text, so command
                    // execution can tell folders from files.
                    var openCommandId = OpenCommandId;
                    if (contextIdentifier.FoldersInSelectionSet)
                        openCommandId = "Explore";

                    // Tree-view requests get no Open entry; otherwise Open goes to index 0, ahead
                    // of any existing commands.
                    if (!context.IsTreeviewRequest)
                        commands.Insert(0,
                            new Command(openCommandId, commandText, null, false, openEnabled, false, false, true, CommandType.ModalBusinessLogic, null));

                    // Update appears only when the EnhancedFileCommands setting is on and a
                    // workspace or WorkspaceFor is present.
                    if (AllowFileMovementCommands())
                    {
                        if (_provider.Workspace != null || _provider.WorkspaceFor != null)
                        {
                            // Update is shown but disabled whenever any folder is in the
                            // selection.
                            var syncCommandEnabled = !contextIdentifier.FoldersInSelectionSet;
                            commandText = Resources.CommandTextUpdate;
                            var icon = Resources.SyncIcon.ToByteArray();
                            // Each later Insert at index 1 pushes earlier ones down. With Open
                            // present and every condition met, the final head order is Open,
                            // Download, Clear cache, Update, followed by the existing commands.
                            commands.Insert(1, new Command(SynchronizeCommandId, commandText, icon, false,
                                syncCommandEnabled, false, true, false, CommandType.ModalBusinessLogic, null));
                        }
                    }

                    // Checks if online
                    if (Facilities.UserSettings.ConnectivityState == ConnectivityState.Connected &&
                        contextIdentifier.IsWhiteSpace == false && context.Items != null && context.Items.Any())
                    {
                        // Enable if containers or files with workspace folder locations are selected, otherwise disable
                        var clearCacheEnabled = Array.Exists(context.Items, coreItem => coreItem.MainItem.IsNull == false && coreItem.IsContainer) || 
                                                Array.Exists(context.Items, coreItem => coreItem.MainItem.IsNull == false && coreItem.IsContainer == false 
                                                                                                                      && coreItem.WorkspaceItem.IsNull == false);

                        // Enabled when any selected item has a main item and is a container, or
                        // has a main item, is a file and has a workspace item. For example, one
                        // file with a workspace item gives true, while a file without a workspace
                        // item gives false.
                        commands.Insert(1, new Command(ClearCacheCommandId, Resources.CommandTextClearCache, null, false, clearCacheEnabled, false, false, false, CommandType.ModalBusinessLogic, null));
                    }


                    // Array.TrueForAll returns true for an empty array, so an empty selection
                    // counts as fully cached.
                    var allItemsCachedInDataSource = Array.TrueForAll(context.Items, i => !i.ProviderItem.IsNull);

                    // Checks if connected
                    if (capabilities.Download && allItemsCachedInDataSource &&
                        Facilities.UserSettings.ConnectivityState == ConnectivityState.Connected)
                    {
                        // Enable if there are any files that are NOT downloaded, otherwise disable
                        var downloadEnabled = context.Items != null && Array.Exists(context.Items,
                                                  i => i.IsDownloadable);

                        // Download is listed only while connected, with the Download capability
                        // and every item having a provider item. It is enabled if at least one
                        // item reports IsDownloadable.
                        commands.Insert(1, new Command(DownloadCommandId, Resources.CommandTextDownload, null, false,
                            downloadEnabled, false, false, false, CommandType.ModalBusinessLogic, null));
                    }
                }
                else if (contextIdentifier.IsWhiteSpace)
                {
                    // New folder needs a creatable container and a workspace; the Upload
                    // capability is checked next, so any one false condition hides the command.
                    var createEnabled = context.Container.CanCreate &&
                                        (_provider.Workspace != null || _provider.WorkspaceFor != null);


                    if (createEnabled)
                    {
                        createEnabled = capabilities.Upload;
                    }

                    if (createEnabled)
                    {
                        // Appended at the end rather than inserted, so it follows any existing
                        // commands.
                        commands.Add(NewFolderCommand);
                    }
                }

                // Only when deletion is possible and dealing with Item is possible
                if (capabilities.Delete && !contextIdentifier.IsWhiteSpace)
                {
                    // The bitmap is needed only to produce the icon bytes; it is disposed right
                    // after conversion, and the Command keeps only the byte array.
                    var deleteIcon = Resources.Delete_16;
                    var commandIcon = ThumbnailAndIconUtilities.ConvertBitmapToOptimizedBytes(deleteIcon, 100);
                    deleteIcon.Dispose();
                    // Delete is enabled only if every selected item can be deleted; one
                    // non-deletable item disables it for the whole selection.
                    var canDelete = Array.TrueForAll(context.Items, i => i.CanDelete);
                    // When disconnected the command uses the offline delete text; the id stays the
                    // same, so execution still routes to DeleteCommandId.
                    var commandText = Facilities.UserSettings.ConnectivityState == ConnectivityState.Disconnected
                        ? Resources.CommandTextDeleteOffline
                        : Resources.CommandTextDelete;
                    
                    commands.Add(new Command(DeleteCommandId, commandText, commandIcon, true, canDelete, false, false, false, CommandType.ModalBusinessLogic, null));
                }

                // soft requirement, just avoid calling provider 
                if (!contextIdentifier.IsWhiteSpace && context.RetrieveShellCommands)
                {
                    // Rename is enabled only for a single-item selection whose item allows
                    // renaming; two items always disable it.
                    var renameCommand = context.Items.Count() == 1 && context.Items[0].CanRename;

                    commands.Add(new Command(RenameCommandId, Resources.Rename, null, false, renameCommand, false, false, false, CommandType.ModalBusinessLogic, null));
                }

                // don't call provider on an unapproved configuration because of a non CoreItem item selected
                if ((context.Items != null && context.Items.Any() && context.Items.Where(
                            (item) => item.DataSourceId != _provider.Id || item.ProviderItem.IsNull)
                        .Any()))
                {
                    // If any item belongs to another data source or lacks a provider item, the
                    // list built so far is returned without consulting the provider. For example,
                    // one foreign item among three returns here.
                    return commands.ToArray();
                }

                // The provider receives the mapped context together with the list built here and
                // returns the final array.
                return _provider.GetCommandsInternal(executionContext, providerContext, commands);
            }

            /// <summary>
            /// Builds the root-node menu: Sign in and Sign out depending on capabilities, and About
            /// always last.
            /// </summary>
            public Command[] GetRootNodeCommands(IEnumerable<Command> existingCommands)
            {
                var capabilities = _provider.Capabilities;

                var commands = new List<Command>();

                if (existingCommands != null && existingCommands.Any())
                {
                    commands.AddRange(existingCommands);
                }

                if (capabilities.SignIn)
                {
                    commands.Add(new Command(SignInCommandId, Resources.SignInMenu, null, true, true, false, false, false, CommandType.ModalBusinessLogic, null));
                }

                if (capabilities.SignOut)
                {
                    // The fourth constructor argument is true for Sign out only when the data
                    // source does not also offer Sign in; the enabled argument stays true.
                    var signOutEnabled = !capabilities.SignIn;

                    commands.Add(new Command(SignOutCommandId, Resources.SignOutMenu, null, signOutEnabled, true, false, false, false, CommandType.ModalBusinessLogic, null));
                }

                // About command always display
                var aboutCommand = new Command(AboutCommandId, Resources.AboutMenu, null, true, true, false, false,
                    false, CommandType.ModalBusinessLogic, null);

                commands.Add(aboutCommand);

                return commands.ToArray();
            }

            /// <summary>
            /// Maps core items to their MainItem. A null Items stays null and a null Container
            /// becomes the default value, so the provider context never carries core items.
            /// </summary>
            private static CommandContext CoreCommandContextToProviderCommandContext(CoreCommandContext context)
            {
                return new CommandContext()
                {
                    Items = context.Items?.Select(coreitem => coreitem.MainItem)?.ToArray() ?? null,
                    Container = context.Container?.MainItem ?? default,
                    ParentHwnd = context.ParentHwnd
                };
            }

            /// <summary>
            /// Gets a value that indicates whether or not to allow file commands.
            /// </summary>
            /// <returns>True if available, false otherwise.</returns>
            internal static bool AllowFileMovementCommands()
            {
                // Read from ConfigurationSettings on every call, so a changed setting affects the
                // next menu request.
                return ConfigurationSettings.EnhancedFileCommands;
            }

            /// <summary>
            /// Returns false for a selection type other than Main, Workspace or Both, for files
            /// mixed with folders, for more than one folder, and for any .zip file among files.
            /// Otherwise it returns true.
            /// </summary>
            private static bool IsOpenEnabled(ContextSelectionInformation selectionInformation,
                CoreCommandContext context)
            {
                // If the set is above Main or below Workspace, disable
                if (!selectionInformation.SelectionType.Equals(ItemSelectionSet.Main) &&
                    (!selectionInformation.SelectionType.Equals(ItemSelectionSet.Both) &&
                     !selectionInformation.SelectionType.Equals(ItemSelectionSet.Workspace)))
                {
                    return false;
                }

                // If there is a mixture of files and folders, disable open
                if (selectionInformation.FilesInSelectionSet && selectionInformation.FoldersInSelectionSet)
                {
                    return false;
                }

                var items = context.Items;

                // If there are multiple folders, disable open
                if (selectionInformation.FoldersInSelectionSet && items.Count() > 1)
                {
                    // For example, two selected folders return false here, while a single folder
                    // passes on to the final true.
                    return false;
                }

                // disable open when a zip file is spotted
                if (selectionInformation.FilesInSelectionSet)
                {
                    // The comparison ignores case, so "Model.ZIP" also disables Open.
                    var containZip = Array.Exists(items,
                        i => i.Name.EndsWith(".zip", StringComparison.OrdinalIgnoreCase));

                    if (containZip)
                    {
                        return false;
                    }
                }

                // There is only folders or single file, enable open depending on provider.
                return true;
            }
        }

        private sealed partial class CoreProviderDriveDataSource
        {
            /// <summary>
            /// Owning provider, supplying capabilities, the id used as the cache key, and the
            /// interactive and repair handlers.
            /// </summary>
            private readonly CoreProvider _provider;

            /// <summary>
            /// Not readonly, because ResetMainProvider can swap the underlying data source after
            /// construction.
            /// </summary>
            private IDriveDataSource _mainProvider;

            public CoreProviderDriveDataSource(CoreProvider provider, IDriveDataSource mainProvider)
            {
                Check.IsNotNull(provider, nameof(provider));

                _provider = provider;
                // Validation of the main provider is shared with later resets through
                // ResetMainProvider, so null is rejected in both places.
                ResetMainProvider(mainProvider);
            }

            private IDriveDataSource MainProvider => _mainProvider;

            /// <summary>
            /// A direct cast that throws InvalidCastException when the main provider is not a
            /// workspace source; IsWorkspaceDataSource lets callers check first.
            /// </summary>
            private IWorkspaceDataSource AsWorkspaceDriveDataSource => (IWorkspaceDataSource)MainProvider;

            /// <summary>
            /// Same cast rule as above for the offline interface; check IsOfflineDriveDataSource
            /// first.
            /// </summary>
            private IOfflineDriveDataSource AsOfflineDriveDataSource => (IOfflineDriveDataSource)MainProvider;

            private DataSourceCapabilities Capabilities => _provider.Capabilities;

            private IInteractive InteractiveHandler => _provider.InteractiveHandler;

            private IProviderRepairer Repairer => _provider.Repairer;

            public bool IsOfflineDriveDataSource => MainProvider is IOfflineDriveDataSource;

            public bool IsWorkspaceDataSource => MainProvider is IWorkspaceDataSource;

            public void ResetMainProvider(IDriveDataSource mainProvider)
            {
                // Null is rejected before assignment, so a failed reset keeps the previous
                // provider.
                Check.IsNotNull(mainProvider, nameof(mainProvider));
                _mainProvider = mainProvider;
            }

            public void Initialize(CoreExecutionContext executionContext, ProviderInitializationInformation settings)
            {
                // Unlike the other forwards, initialization calls the main provider directly and
                // not through RetryableProviderCall.
                MainProvider.Initialize(executionContext.ToHostViewsContext(), settings);
            }

            public DataSourceInformation GetInformation(CoreExecutionContext executionContext)
            {
                // The lambda ignores the host context, and no sign-on is required to read data
                // source information.
                return RetryableProviderCall(executionContext,
                    hostContext => MainProvider.GetInformation(),
                    SsoRequirement.NotRequired,
                    false,
                    nameof(GetInformation));
            }

            public Item[] GetItemsByPaths(CoreExecutionContext executionContext, RelativePath[] paths)
            {
                // Whether the per-context path cache is used follows the provider's
                // UsesGetItemsByPathCache setting.
                return GetItemsByPaths(executionContext, paths, _provider.UsesGetItemsByPathCache);
            }

            public Item[] GetItemsByPathsCache(CoreExecutionContext executionContext, RelativePath[] paths)
            {
                // Always goes through the cache, whatever the provider setting.
                return GetItemsByPaths(executionContext, paths, true);
            }

            public void RemoveGetItemsByPathsCache(CoreExecutionContext executionContext, IEnumerable<Item> items)
            {
                // Cache entries are keyed by the provider id, so removal affects only this
                // provider's items.
                executionContext.GetItemsByPathCache.Remove(_provider.Id, items);
            }

            public void UpdateGetItemsByPathsCache(CoreExecutionContext executionContext, Item item)
            {
                executionContext.GetItemsByPathCache.Update(_provider.Id, item);
            }

            private Item[] GetItemsByPaths(CoreExecutionContext executionContext, RelativePath[] paths,
                bool useGetItemsByPathCache)
            {
                // The cache gets a delegate that fetches the paths it hands over, named
                // uncachedPaths, through the same retry wrapper and sign-on rule as the uncached
                // branch.
                if (useGetItemsByPathCache)
                    return executionContext.GetItemsByPathCache.Get(_provider.Id, paths,
                        (uncachedPaths) =>
                            RetryableProviderCall(executionContext,
                                hostContext => MainProvider.GetItemsByPaths(hostContext, uncachedPaths),
                                SsoRequirement.Required,
                                false,
                                nameof(GetItemsByPaths)));

                // Without caching, every requested path goes to the main provider in one call.
                return RetryableProviderCall(executionContext,
                    hostContext => MainProvider.GetItemsByPaths(hostContext, paths),
                    SsoRequirement.Required,
                    false,
                    nameof(GetItemsByPaths));
            }

            public void UpdateItemsByPathCache(CoreExecutionContext executionContext, IEnumerable<Item> items)
            {
                // Stores or refreshes the given items under this provider's id in the execution
                // context's cache.
                executionContext.GetItemsByPathCache.Update(_provider.Id, items);
            }

            public void SignOut(CoreExecutionContext executionContext)
            {
                // Sign-out, sign-in, sign-on status changes and About all run without requiring
                // single sign-on.
                RetryableProviderCall(executionContext,
                    hostContext => MainProvider.SignOut(hostContext),
                    SsoRequirement.NotRequired,
                    false,
                    nameof(SignOut));
            }

            public void SignIn(CoreExecutionContext executionContext)
            {
                RetryableProviderCall(executionContext,
                    hostContext => MainProvider.SignIn(hostContext),
                    SsoRequirement.NotRequired,
                    false,
                    nameof(SignIn));
            }

            public void SingleSignOnLoginStatusChanged(CoreExecutionContext executionContext, bool isLoggedIn)
            {
                RetryableProviderCall(executionContext,
                    hostContext => MainProvider.SingleSignOnLoginStatusChanged(isLoggedIn),
                    SsoRequirement.NotRequired,
                    false,
                    nameof(SingleSignOnLoginStatusChanged));
            }

            public void About(CoreExecutionContext executionContext)
            {
                RetryableProviderCall(executionContext,
                    hostContext => MainProvider.About(hostContext),
                    SsoRequirement.NotRequired,
                    false,
                    nameof(About));
            }

            public string GetInventorProjectFile(CoreExecutionContext executionContext,
                string pathOfLocationToGetProjectFileFor)
            {
                // The incoming string is wrapped in a RelativePath before being forwarded to the
                // main provider.
                return RetryableProviderCall(executionContext,
                    hostContext => MainProvider.GetInventorProjectFile(hostContext,
                        new RelativePath(pathOfLocationToGetProjectFileFor)),
                    SsoRequirement.Required,
                    false,
                    nameof(GetInventorProjectFile));
            }

            public CommandResult ExecuteCommand(CoreExecutionContext executionContext, string commandId,
                CommandContext commandContext)
            {
                // Command execution requires single sign-on, while building command lists below
                // does not.
                return RetryableProviderCall(executionContext,
                    hostContext => MainProvider.ExecuteCommand(hostContext, commandId, commandContext),
                    SsoRequirement.Required,
                    false,
                    nameof(ExecuteCommand));
            }

            public Command[] GetCommands(CoreExecutionContext executionContext, CommandContext context,
                IEnumerable<Command> currentCommands)
            {
                // The current commands are copied into an array for the main provider's signature.
                return RetryableProviderCall(executionContext,
                    hostContext => MainProvider.GetCommands(hostContext, context, currentCommands.ToArray()),
                    SsoRequirement.NotRequired,
                    false,
                    nameof(GetCommands));
            }

            public IdentifierAndItemKeyValuePair[] GetItemsByPermanentIds(CoreExecutionContext executionContext,
                IEnumerable<string> itemIds)
            {
                // Each string id is wrapped in an Identifier before the call.
                return RetryableProviderCall(executionContext,
                    hostContext => MainProvider.GetItemsByPermanentIds(hostContext,
                        itemIds.Select(i => new Identifier(i)).ToArray()),
                    SsoRequirement.Required,
                    false,
                    nameof(GetItemsByPermanentIds));
            }

            public string GetProviderPermanentId(CoreExecutionContext executionContext)
            {
                return RetryableProviderCall(executionContext,
                    hostContext => MainProvider.GetProviderPermanentId(hostContext),
                    SsoRequirement.Required,
                    false,
                    nameof(GetProviderPermanentId));
            }

            public string GetItemPermanentId(CoreExecutionContext executionContext, CoreItem item)
            {
                // Forwards the item's ProviderItem, not its MainItem.
                return RetryableProviderCall(executionContext,
                    hostContext => MainProvider.GetItemPermanentId(hostContext, item.ProviderItem),
                    SsoRequirement.Required,
                    false,
                    nameof(GetItemPermanentId));
            }

            public ItemDataResponse GetItemFromData(CoreExecutionContext executionContext, string data)
            {
                return RetryableProviderCall(executionContext,
                    hostContext => MainProvider.GetItemFromData(hostContext, data),
                    SsoRequirement.Required,
                    false,
                    nameof(GetItemFromData));
            }

            public void WorkspaceCreateDummyFiles(CoreExecutionContext executionContext, RelativePath[] paths)
            {
                // The workspace-only operations below cast the main provider through
                // AsWorkspaceDriveDataSource inside the lambda and require no sign-on.
                RetryableProviderCall(executionContext,
                    hostContext => AsWorkspaceDriveDataSource.CreateDummyFiles(paths),
                    SsoRequirement.NotRequired,
                    false,
                    nameof(WorkspaceCreateDummyFiles));
            }

            public void WorkspaceOverrideRootPathLength(CoreExecutionContext executionContext, int length)
            {
                RetryableProviderCall(executionContext,
                    hostContext => AsWorkspaceDriveDataSource.OverrideRootPathLength(length),
                    SsoRequirement.NotRequired,
                    false,
                    nameof(WorkspaceOverrideRootPathLength));
            }

            public void WorkspaceSetJunctionPoint(CoreExecutionContext executionContext, string junctionPoint)
            {
                // The string is converted to FolderPath by explicit cast before being passed on.
                RetryableProviderCall(executionContext,
                    hostContext => AsWorkspaceDriveDataSource.SetJunctionPoint((FolderPath)junctionPoint),
                    SsoRequirement.NotRequired,
                    false,
                    nameof(WorkspaceSetJunctionPoint));
            }
        }
    }
}
