/*
 * Presents several cloud hubs as one drive: a synthetic root holds per-hub folders, and each
 * item's "organized" path carries a hub's organization prefix in front of the path that hub uses
 * itself. Initialize sets up single sign-on, the hub cache and the root item, and must run before
 * any other operation. Most overrides check the login, sort the incoming items into root, special
 * folders and hub items, and pass hub items to a per-hub IHubDataSource. They then turn the
 * returned items back into organized paths. Hub data sources are created lazily and kept per hub;
 * the hub cache, throttling manager and shutdown token are shared by all of them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Autodesk.Extensions.Collections;
using Autodesk.Extensions.Conversion;
using Autodesk.DM.Wip.Operations;
using Autodesk.DesktopConnector.DataSources.API.Common;
using Autodesk.DesktopConnector.DataSources.API.CoreServices.SingleSignOn;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;
using Melvitia.Connector.Forge.Common.Exceptions;
using Melvitia.Connector.Forge.Common.FileTransfer;
using Melvitia.Connector.Forge.Common.Properties;
using Melvitia.Connector.Forge.Common.Settings;
using Melvitia.Connector.Forge.Common.Throttling;
using Melvitia.Connector.Forge.Common.Utilities.IO;
using Melvitia.Connector.Forge.Common.Utils;
using Autodesk.Common.IO;
using Item = Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource.Item;
using ExecutionContext = Autodesk.DesktopConnector.DataSources.API.Common.ExecutionContext;
using Melvitia.Common.Utilities.ExtensionMethods;
using Urn = Autodesk.Extensions.Urn;
using File = System.IO.File;

namespace Melvitia.Connector.Forge.Common
{
	public abstract class ForgeDataSource : DriveDataSource, IDisposable
	{
		/// <summary>
		/// Runs once per AppDomain, before the first instance is built. It appends the assembly's
		/// folder to this process's Path variable, so that the process's library search also looks
		/// in that folder.
		/// </summary>
		static ForgeDataSource()
		{
			var envPath = Environment.GetEnvironmentVariable("Path");
			Environment.SetEnvironmentVariable("Path", envPath + ";" + Autodesk.Common.IO.Directory.AssemblyDirectory, EnvironmentVariableTarget.Process);

			Util.EnableTls12();
		}

		#region Commands

		/// <summary>
		/// Matched only by Id in ExecuteCommand, where it succeeds at once without doing any work.
		/// </summary>
		private readonly Command _oxygenSigninCmd = new Command("OxygenSignIn", string.Empty);

		#endregion Commands

		#region Fields

		/// <summary>
		/// Set by either Initialize overload and null until then. Dispose checks it for null before
		/// disposing it.
		/// </summary>
		private IHubCache _hubCache;
		/// <summary>
		/// Filled lazily by GetUserInfoFromCache. It is reset to null on every login status change,
		/// so the next read fetches the user info again.
		/// </summary>
		private UserInfo _userInfoCache;
		/// <summary>
		/// Id of the synthetic root item. IsItemRoot compares item Ids against it
		/// case-insensitively, and GetTempItemId returns it for an empty path so that root-level
		/// temporary items are recognised as the root.
		/// </summary>
		private const string RootId = "$";
		/// <summary>
		/// Appended to a hub's A360BrowserUri to build the link shown in the duplicate-hub dialog
		/// in GetChildren.
		/// </summary>
		private const string A360_RELATIVE_PATH = "/g/admin/manage/hub";
		/// <summary>
		/// Its token goes into every ConvertOrganizedItemToHubItem call and into every hub data
		/// source created here. Shutdown cancels it and Dispose disposes it.
		/// </summary>
		private readonly CancellationTokenSource _shutdownCancellationSource = new CancellationTokenSource();
		private readonly ForgeConnectorConfiguration _connectorConfiguration;
		private readonly string _requestIdName;
		/// <summary>
		/// Keyed by the identity of each IHubDetails instance and held weakly, so an entry lives
		/// only as long as its details object. A new details object for the same hub gets a new hub
		/// data source.
		/// </summary>
		private readonly ConditionalWeakTable<IHubDetails, IHubDataSource> _hubDetailsToHubDataSource = new ConditionalWeakTable<IHubDetails, IHubDataSource>();
		private readonly IHubDataSourceFactory _hubDataSourceFactory;
		private readonly IFileTransfererFactory _fileTransfererFactory = new FileTransfererFactory();
		private IServerSettings _serverSettings;
		private readonly ThrottlingManager _throttlingManager;
		/// <summary>
		/// Serialises GetOrCreateHubDataSource so that the factory lambda runs at most once per hub
		/// details instance.
		/// </summary>
		private readonly object locker = new object();

		#endregion

		#region Constructor

		/// <summary>
		/// A null configuration also fails the first check, because the ?. operator yields null.
		/// The throttling manager is built from the default ServerSettings created here and keeps
		/// those throttling settings even if the internal Initialize later replaces
		/// _serverSettings. The connection limit is a process-wide static, so every connection in
		/// the process shares it.
		/// </summary>
		protected ForgeDataSource(ForgeConnectorConfiguration connectorConfiguration, IHubDataSourceFactory hubDataSourceFactory)
		{

			if (connectorConfiguration?.SingleSignOnSettingsRetriever == null)
			{
				throw new ArgumentNullException("connectorConfiguration", "Single Sign On Settings retriever cannot be null");
			}

			_serverSettings = new ServerSettings();

			_throttlingManager = new ThrottlingManager(null, _serverSettings.ThrottlingSettings);

			if (_serverSettings.SystemNetServicePointManagerDefaultConnectionLimit != null)
			{
				ServicePointManager.DefaultConnectionLimit = (int)_serverSettings.SystemNetServicePointManagerDefaultConnectionLimit;
			}
			_connectorConfiguration = connectorConfiguration;
			_requestIdName = _connectorConfiguration?.RequestIdName;
			_hubDataSourceFactory = hubDataSourceFactory ?? throw new ArgumentNullException("hubDataSourceFactory");
		}

		#endregion Constructor

		#region Abstract Methods

		/// <summary>
		/// Children of the synthetic root. GetChildren throws NoHubsException when this returns no
		/// items.
		/// </summary>
		protected abstract Item[] GetRootItems();

		protected abstract bool IsSpecialFolder(Item item);

		protected abstract Item[] GetSpecialFolderContents(Item parentItem);

		protected abstract Item GetSpecialFolder(RelativePath path);

		/// <summary>
		/// Maps an organized item to its hub data source and hub-local item. Callers treat a null
		/// result as "not inside any hub" and then return null, an empty result or an exception,
		/// depending on the operation.
		/// </summary>
		protected abstract HubItem ConvertOrganizedItemToHubItem(Item organizedItemToConvert, CancellationToken cancellationToken);

		/// <summary>
		/// Applied to every item a hub returns, through CreateOrganizedItemFromHubItem, and to
		/// every property item id in GetPropertyValues.
		/// </summary>
		protected abstract RelativePath ConvertHubPathToOrganizedPath(RelativePath hubPath, string organizationPrefix);

		/// <summary>
		/// Called once per hub data source, when it is created. The prefix then also serves as the
		/// key for grouping items in OrganizeItems.
		/// </summary>
		protected abstract string GetOrganizationPrefixForHub(IHubDetails hub);

		protected abstract IDictionary<RelativePath, string> GetOverridePathPrefixForRelatedData(IEnumerable<RelativePath> paths);

		protected abstract FilePath GetOrCreateInventorProjectFile(ExecutionContext executionContext, HubItem hubItem);

		#endregion

		#region Props

		protected CancellationToken ShutdownCancellationToken
		{
			get
			{
				return _shutdownCancellationSource.Token;
			}
		}

        /// <summary>
        /// Returns whatever _serverSettings currently holds. This is either the constructor default
        /// or the instance injected through the internal Initialize.
        /// </summary>
        protected internal virtual IServerSettings Settings
        { 
            get { return _serverSettings; }
        }

		#endregion

		#region Virtual Methods

		/// <summary>
		/// Called from the hub cache's CacheMarkedDirty event through HubCache_CacheMarkedDirty.
		/// The base version does nothing.
		/// </summary>
		protected virtual void OnHubCacheMarkedDirty()
		{
		}

		/// <summary>
		/// Last step of command building. It receives a copy of the current folder, the mapped hub
		/// container (null for special folders or unmapped folders) and the organizer (null when
		/// nothing is selected).
		/// </summary>
		protected virtual IEnumerable<Command> AdjustCommands(ExecutionContext executionContext, CommandContext selectionContext, Item containerItem, HubItem containerHubItem, ItemOrganizer organizer, IEnumerable<Command> currentCommands)
		{
			return currentCommands;
		}

		/// <summary>
		/// Hook run before any hub delegation in the public ExecuteCommand. A non-null result is
		/// returned at once. The default null lets every command fall through to the root and
		/// special-folder check and then to the hub.
		/// </summary>
		protected virtual CommandResult ExecuteCommand(ExecutionContext executionContext, string commandId, CommandContext selectionContext, ItemOrganizer organizer)
		{
			return null;
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Only the number of file sizes is used, not the sizes themselves. A null array throws.
		/// </summary>
		public override UploadSettings GetUploadSettings(ExecutionContext executionContext, long[] fileSizesInNextLevel)
		{
			return _throttlingManager.GetUploadSettings(fileSizesInNextLevel.Length);
		}

		#endregion Public methods

		#region DriveDataSource Overrides

		public override String RequestIdName
		{
			get
			{
				return _requestIdName;
			}
		}

		/// <summary>
		/// Lets the caller supply the hub cache and the settings instead of building them. A null
		/// serverSettings keeps the constructor default. hubCache must be non-null, because the
		/// shared Initialize subscribes to its event without creating one.
		/// </summary>
		internal void Initialize(ExecutionContext executionContext, IDataSourceConfiguration configuration, IHubCache hubCache, IServerSettings serverSettings)
		{
			_hubCache = hubCache;
			_serverSettings = serverSettings ?? _serverSettings;
			Initialize(executionContext, configuration, false);
		}

		public override void Initialize(ExecutionContext executionContext, IDataSourceConfiguration configuration)
		{
			Initialize(executionContext, configuration, true);
		}

		/// <summary>
		/// The order matters. The default request id prefix is set before CreateHubCache reads it,
		/// and the cache must exist before its CacheMarkedDirty event is subscribed. Every call
		/// adds a new LoginStatusChanged handler that clears the cached user info.
		/// </summary>
		private void Initialize(ExecutionContext executionContext, IDataSourceConfiguration configuration, bool createHubCache)
		{
			base.Initialize(executionContext, configuration);

			CoreFeatureFlagConfiguration.Instance.SetBasedOnExecutionContext(executionContext);
			CoreServices.SingleSignOnService.Initialize(_connectorConfiguration?.SingleSignOnSettingsRetriever());
			if (_connectorConfiguration != null)
			{
				// Trimmed from this execution context's request id. The hub cache and every hub
				// data source created later receive this value as their default request id prefix.
				_connectorConfiguration.DefaultRequestIdPrefix = ForgeConnectorConfiguration.TrimIdGuidFromRequestId(executionContext.GetRequestId());
			}

			/* create cache before registering for events */
			if (createHubCache)
			{
				_hubCache = CreateHubCache(executionContext);
			}
			_hubCache.CacheMarkedDirty += HubCache_CacheMarkedDirty;
			CoreServices.SingleSignOnService.LoginStatusChanged += (s, e) =>
			{
				_userInfoCache = null;
			};

			var forceServiceFailures = _serverSettings.ForceServiceFailures;
			var environmentName = _serverSettings.FusionDriveEnvironment.ToString();

			HubDataSource.InitializeLogger(CoreServices.Logger, forceServiceFailures, environmentName);

			var iconName = _connectorConfiguration != null && !String.IsNullOrEmpty(_connectorConfiguration.IconName)
				? _connectorConfiguration.IconName
				: "Warning.ico"; // Note: Will not be the actual ICO file; just picking this up so we can use the same naming convention across apps
			var iconPath = Path.Combine(Autodesk.Common.IO.Directory.AssemblyDirectory, "Resources\\" + iconName);

			// The synthetic root uses RootId, the configuration name and an empty relative path.
			// All its mutation flags are false, so the root itself cannot be deleted, moved,
			// renamed or created in. Its dates are the time of initialisation.
			this.Root = new Item(
				RootId,
				this.Configuration.Name,
				new RelativePath(String.Empty),
				DateTime.Now,
				DateTime.Now,
				true)
			{
				CanDelete = false,
				CanMove = false,
				CanRename = false,
				CanCreate = false,
				IconFile = IconFile.FromFile(iconPath)
			};

			CoreServices?.Logger?.Log(LogType.Info, "Initialized {ConnectorName} connector successfully.", Configuration.Name);
		}

		/// <summary>
		/// With no connector configuration the filter falls back to HubEditions.None and the hub
		/// filter and request prefix are null. It reads _serverSettings as it stands when called.
		/// </summary>
		protected virtual IHubCache CreateHubCache(ExecutionContext executionContext)
		{
			var editionFilter = _connectorConfiguration != null ? _connectorConfiguration.HubEditionFilter : HubEditions.None;
			return new HubCache(_serverSettings, CoreServices.SingleSignOnService, editionFilter, _connectorConfiguration?.HubFilter, _connectorConfiguration?.DefaultRequestIdPrefix);
		}

		private void HubCache_CacheMarkedDirty(object sender, EventArgs e)
		{
			OnHubCacheMarkedDirty();
		}

		/// <summary>
		/// Fixed capabilities. SignIn, SignOut and Locking are off, in line with the overrides
		/// below that throw or return "not supported".
		/// </summary>
		public override DataSourceInformation GetInformation()
		{
			var caps = new DataSourceCapabilities
			{
				References = true,
				UsePathBasedReferences = false,
				Upload = true,
				Download = true,
				Delete = true,
				SignOut = false,
				SignIn = false,
				UsesSingleSignOn = true,
				Locking = false
			};

			return new DataSourceInformation(Root, caps);
		}

		/// <summary>
		/// Picks one of three sources for the children: the abstract root items, the contents of a
		/// special folder (null gives an empty result), or the mapped hub's children converted back
		/// to organized paths. A hub folder that carries an "InvalidReason" state property throws
		/// instead of listing anything.
		/// </summary>
		public override IEnumerable<Item> GetChildren(ExecutionContext executionContext, Item parentItem, bool foldersOnly)
		{
			EnsureLogin(executionContext);

			//When context is group root, return all hubs
			//When context is within a hub, return the children of the contexted hub
			//When context is a specific group item, return the children of that group item

			var items = new List<Item>();

			if (IsItemRoot(parentItem))
			{
				items.AddRange(GetRootItems());
				if (!items.Any())
				{
					var ex = new NoHubsException(Resources.NoHubException);
					throw ex; //Unexpected
				}
			}
			else if (IsSpecialFolder(parentItem))
			{
				var specialFolderChildren = GetSpecialFolderContents(parentItem);
				if (specialFolderChildren != null)
				{
					items.AddRange(specialFolderChildren);
				}
			}
			else
			{
				var hubItem = ConvertOrganizedItemToHubItem(parentItem, ShutdownCancellationToken);
				// The property name is matched exactly, case and all, under the invariant culture.
				var invalidReasonStringProp = parentItem.State.FirstOrDefault(i => i.Name.Equals("InvalidReason", StringComparison.InvariantCulture));
				if (invalidReasonStringProp != null)
				{
					// An empty relative path selects the formatted duplicate-hub message and, when
					// a GUI is available, the dialog. Any other path uses the stored reason text
					// as the message.
					var isRootLevel = String.IsNullOrEmpty(parentItem.RelativePath.Value);

					var message = isRootLevel ? String.Format(CultureInfo.CurrentCulture, Properties.Resources.DuplicateHubDialogMainInstruction, hubItem.HubDatasource.DataSourceInstanceName)
					                          : invalidReasonStringProp.Value;

					if (isRootLevel && executionContext.CanShowGui)
					{
						// Browser URI of the hub plus the admin path. It is signed through single
						// sign-on before being formatted into the dialog content.
						var fusionUrl = new Uri(hubItem.HubDatasource.Settings.A360BrowserUri + A360_RELATIVE_PATH);
						fusionUrl = CoreServices.SingleSignOnService.SignUrlForBrowser(fusionUrl);
						var content = string.Format(CultureInfo.CurrentCulture, Properties.Resources.DuplicateHubDialogContent, fusionUrl.AbsoluteUri);

						Utils.ProcessService.RunOutOfProcessDialog(
							executionContext,
							Properties.Resources.DuplicateHubDialogTitle,
							message,
							content
						);
					}

					// An exception is thrown instead of returning an empty list, so the 
					// GUI can properly represent this as an error state instead of an empty folder.
					throw new InvalidOperationException(message);
				}
				// An item that maps to no hub and carries no InvalidReason yields an empty array
				// rather than an error.
				if (hubItem != null)
				{
					var hubChildren = hubItem.HubDatasource.GetChildren(executionContext, hubItem.Item, foldersOnly);
					var organizedItems = ConvertHubItemsToOrganizedItems(hubChildren, hubItem);
					items.AddRange(organizedItems);
				}
			}
			return items.ToArray();
		}

		/// <summary>
		/// Queries each hub only with its own items. Every returned ItemId is read as a
		/// hub-relative path and rewritten with that hub's prefix, so the ids match the organized
		/// paths the caller holds. Root and special-folder items are not grouped under any hub, so
		/// they get no properties.
		/// </summary>
		public override GetPropertyValuesResponse GetPropertyValues(ExecutionContext executionContext, IEnumerable<Item> items, IEnumerable<string> propertyDefinitionIds, GetPropertyValuesSettings settings)
		{
			var allProperties = new List<PropertyValue>();
			var organizer = OrganizeItems(items);
			var hubItemsByHub = organizer.GetHubItems();
			foreach (var hubItems in hubItemsByHub)
			{
				var hubProvider = hubItems.HubDatasource;
				var response = hubProvider.GetPropertiesForItems(executionContext, hubItems.Items, propertyDefinitionIds, settings);
				var hubItemOrganizationPrefix = hubProvider.OrganizationPrefix;
				if (response.ItemProperties != null)
				{
					foreach (var p in response.ItemProperties)
					{
						var hubItemPath = new RelativePath(p.ItemId);
						var organizedPath = ConvertHubPathToOrganizedPath(hubItemPath, hubItemOrganizationPrefix);
						var newProp = new PropertyValue(organizedPath, p.PropertyDefinitionId, p.Value, p.DisplayValue);
						allProperties.Add(newProp);
					}
				}
			}
			return new GetPropertyValuesResponse(allProperties);
		}

		/// <summary>
		/// Hub and selection commands are worked out first. The environment entries are then
		/// appended to that result, whichever menu it is for.
		/// </summary>
		public override IEnumerable<Command> GetCommands(ExecutionContext executionContext, CommandContext selectionContext, IEnumerable<Command> currentCommands)
		{
			var cmds = GetCommandsInternal(executionContext, selectionContext, currentCommands);

			// Generate environment switch commands
			cmds = GetCommandsForAllMenus(cmds);

			return cmds;
		}

		private static class Commands
		{
			public const string EnvironmentEqualsPrefix_ViewableName = "Environment=";

			public const string SwitchEnvironment_Id = "SwitchEnvironment";
			public const string SwitchEnvironment_ViewableName = "Switch Environment...";
		}

		/// <summary>
		/// Selection with no items counts as a click on empty space ("whitespace"); for that case
		/// no organizer is built. Special folders are never mapped to a hub, so their container hub
		/// item stays null.
		/// </summary>
		private IEnumerable<Command> GetCommandsInternal(ExecutionContext executionContext, CommandContext selectionContext, IEnumerable<Command> currentCommands)
		{
			EnsureLogin(executionContext);

			//When context is group root, return group root commands (usually empty - no commands needed)
			//When context is within a hub, return the commands within that hub

			var containerItem = selectionContext.CurrentFolder;
			var containerItemParam = new Item(containerItem);
			var containerHubItem = IsSpecialFolder(containerItem) ? null : ConvertOrganizedItemToHubItem(containerItem, ShutdownCancellationToken);
			if (containerHubItem != null)
			{
				selectionContext = new CommandContext(
					selectionContext.SelectedItems,
					containerItem,
					selectionContext.ParentWindowHandle);
			}

			bool isWhitespace = selectionContext.SelectedItems == null || !selectionContext.SelectedItems.Any();
			var organizer = isWhitespace ? null : OrganizeItems(selectionContext.SelectedItems);
			var implementationCommands = GetCommandsInternal(executionContext, selectionContext, containerHubItem, organizer, isWhitespace, currentCommands);
			var adjustedCommands = AdjustCommands(executionContext, selectionContext, containerItemParam, containerHubItem, organizer, implementationCommands);
			return adjustedCommands;
		}

		/// <summary>
		/// Decision table. Whitespace gives the container hub's commands, or none. A selected root
		/// returns currentCommands unchanged. Special folders keep only ClearCache and Explore. Hub
		/// roots get the same filter and then fall through to the hub count. One hub delegates with
		/// hub-local items and folder. Several hubs keep only ClearCache, and no hubs gives none.
		/// Example: one file from each of two hubs makes the count 2, so only Platform.ClearCache
		/// remains.
		/// </summary>
		private static IEnumerable<Command> GetCommandsInternal(ExecutionContext executionContext, CommandContext selectionContext, HubItem containerHubItem, ItemOrganizer organizer, bool isWhitespace, IEnumerable<Command> currentCommands)
		{
			if (isWhitespace)
			{
				if (containerHubItem != null)
				{
					return containerHubItem.HubDatasource.GetCommands(executionContext, selectionContext, currentCommands);
				}
				return new Command[0];
			}


			if (organizer.RootItem != null)
			{
				return currentCommands;
			}

			bool containsSpecialFolders = organizer.ContainsSpecialFolders;
			if (organizer.ContainsHubRootItem || containsSpecialFolders)
			{
				//Group folder does not have commands
				currentCommands = currentCommands.Where(c => AreStringsEqual(c.Id, "Platform.ClearCache") || AreStringsEqual(c.Id, "Explore")).ToArray();
				if (containsSpecialFolders)
				{
					return currentCommands;
				}
			}

			if (organizer.HubDatasourcesByOrganizationPrefix.Count == 1)
			{
				// The selection is rebuilt with that hub's grouped items and the hub-local
				// container, so the hub data source sees its own paths.
				var hubItems = organizer.GetHubItems()[0];
				var currentFolder = containerHubItem?.Item;
				selectionContext = new CommandContext(
					hubItems.Items,
					currentFolder,
					selectionContext.ParentWindowHandle);
				return hubItems.HubDatasource.GetCommands(executionContext, selectionContext, currentCommands);
			}

			if (organizer.HubDatasourcesByOrganizationPrefix.Count > 1)
			{
				//Selections spanning several hubs only keep the clear cache command
				currentCommands = currentCommands.Where(c => AreStringsEqual(c.Id, "Platform.ClearCache")).ToArray();
				return currentCommands;
			}

			return new Command[0];
		}

		/// <summary>
		/// Adds nothing when the environment is Unknown. The environment label appears when the
		/// switcher is enabled or the environment is not Production. The switch command appears
		/// only when the switcher is enabled and its executable exists. extendedCmds is never null
		/// at the second Add, because showEnvSwitcher being true means the first branch already
		/// built the list.
		/// </summary>
		private IEnumerable<Command> GetCommandsForAllMenus(IEnumerable<Command> cmds)
		{
			var extendedCmds = default(List<Command>);

			if (_serverSettings.FusionDriveEnvironment != ServerSettings.FusionEnvironment.Unknown)
			{
				var showEnvSwitcher = ProcessService.ShowEnvSwitcher();

				if (showEnvSwitcher || (_serverSettings.FusionDriveEnvironment != ServerSettings.FusionEnvironment.Production))
				{
					extendedCmds = new List<Command>(cmds);

					// Commands are sorted by the UI components, HTML generator and CDPHost (common cloud) ignores ordering,
					// Environment command has empty ID to facilitate sorting.
					extendedCmds.Add(new Command(Guid.Empty.ToString("D", CultureInfo.InvariantCulture), Commands.EnvironmentEqualsPrefix_ViewableName + _serverSettings.FusionDriveEnvironment, null, true, false, false, false, false, CommandType.ModalWithUserInterface, null));
				}

				if (showEnvSwitcher && GetSwitchEnvironmentExe(out var _))
				{
					extendedCmds.Add(new Command(Commands.SwitchEnvironment_Id, Commands.SwitchEnvironment_ViewableName, null, false, true, false, false, false, CommandType.ModalWithUserInterface, null));
				}
			}

			return extendedCmds ?? cmds;
		}


		/// <summary>
		/// The order of checks is: sign-in command, environment switch, the virtual hook, rejection
		/// of root and special folders, and finally single-hub delegation. The Created, Deleted and
		/// Updated lists in the hub's result are rewritten to organized paths before returning.
		/// Selections that span several hubs, or none, throw NotImplementedException.
		/// </summary>
		public override CommandResult ExecuteCommand(ExecutionContext executionContext, string commandId, CommandContext selectionContext)
		{
			EnsureLogin(executionContext);

			if (commandId == _oxygenSigninCmd.Id)
			{
				return new CommandResult(CommandResult.CommandStatus.Success);
			}
			else if (commandId == Commands.SwitchEnvironment_Id)
			{
				if (!GetSwitchEnvironmentExe(out var switchEnvExe))
				{
					return new CommandResult(CommandResult.CommandStatus.Failure);
				}

				var switchEnvExeHome = Autodesk.Common.IO.Directory.AssemblyDirectory;

				var pInfo = new ProcessStartInfo
				{
					FileName = switchEnvExe,
					UseShellExecute = true,
					Arguments = "/ADriveRoot:" + Path.GetFullPath(Path.Combine(switchEnvExeHome, @"..\..\")),
				};

				try
				{
					Process.Start(pInfo);
				}
				catch
				{
					return new CommandResult(CommandResult.CommandStatus.Failure);
				}

				return new CommandResult(CommandResult.CommandStatus.Success);
			}

			var organizer = OrganizeItems(selectionContext.SelectedItems);

			//Intercept Commands implemented by ForgeDataSource

			var result = ExecuteCommand(executionContext, commandId, selectionContext, organizer);
			if (result != null)
			{
				return result;
			}

			//If we have not already intercepted, group item's commands are not supported...
			if (organizer.ContainsRootItem || organizer.ContainsSpecialFolders)
			{
				throw new InvalidOperationException();
			}

			//Group implementation specific commands
			if (organizer.HubDatasourcesByOrganizationPrefix.Count == 1)
			{
				var hubItem = organizer.GetHubItems()[0];
				selectionContext = new CommandContext(hubItem.Items,
													selectionContext.CurrentFolder,
													selectionContext.ParentWindowHandle);
				var hubResult = hubItem.HubDatasource.ExecuteCommand(executionContext, commandId, selectionContext);
				if (hubResult.Created != null)
				{
					hubResult.Created = ConvertHubItemsToOrganizedItems(hubResult.Created, hubItem);
				}
				if (hubResult.Deleted != null)
				{
					hubResult.Deleted = ConvertHubItemsToOrganizedItems(hubResult.Deleted, hubItem);
				}
				if (hubResult.Updated != null)
				{
					hubResult.Updated = ConvertHubItemsToOrganizedItems(hubResult.Updated, hubItem);
				}
				return hubResult;
			}
			throw new NotImplementedException();
		}

		/// <summary>
		/// A relative setting is resolved against the assembly folder and made absolute. The method
		/// returns false when the setting is blank or the file does not exist. The out value holds
		/// the resolved path even when the result is false.
		/// </summary>
		private bool GetSwitchEnvironmentExe(out string switchEnvExe)
		{
			switchEnvExe = _serverSettings.SwitchEnvironmentExe;

			if (string.IsNullOrWhiteSpace(switchEnvExe))
			{
				return false;
			}

			var currentAssemblyHome = Autodesk.Common.IO.Directory.AssemblyDirectory;

			if (!Path.IsPathRooted(switchEnvExe))
			{
				switchEnvExe = Path.Combine(currentAssemblyHome, switchEnvExe);

				switchEnvExe = Path.GetFullPath(switchEnvExe);
			}

			if (!File.Exists(switchEnvExe))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// An empty path returns the root, and special folders are returned as they are. Any other
		/// path is mapped through a temporary item. A path that maps to no hub, such as one at the
		/// root or hub level, raises an expected exception with auto-retry off. The folder the hub
		/// creates or finds is converted back to an organized path.
		/// </summary>
		public override Item GetOrCreateFolder(ExecutionContext executionContext, FolderRelativePath path)
		{
			EnsureLogin(executionContext);

			var p = (RelativePath)path;
			var pStr = p?.Value;

			if (string.IsNullOrEmpty(pStr))
			{
				return Root;
			}

			var item = GetSpecialFolder(path);
			if (item != null)
			{
				return item;
			}

			// Exists only to carry the path into ConvertOrganizedItemToHubItem. The empty-path
			// case has already returned, so a random Id is fine here.
			var tempItem = new Item(Guid.NewGuid().ToString("D", CultureInfo.InvariantCulture), //Id
									String.Empty, //Name
									path, //RelativePath
									DateTime.MinValue, //Date Modified
									DateTime.MinValue, //Date Created
									false); //Is Folder
			var hubItem = ConvertOrganizedItemToHubItem(tempItem, ShutdownCancellationToken);
			if (hubItem == null)
			{
				var exMsg = string.Format(CultureInfo.CurrentCulture, Resources.ErrorGetOrCreateFolderAtHubOrRootLevel, pStr);

				var ex = new CommonExpectedException(CommonExpectedException.Reason.Unknown, exMsg, null)
				{
					AllowAutoRetry = false,
					AnalyticsMessage = "Cannot create a folder at the root or hub level"
				};

				throw ex;
			}

			var hubDataSource = hubItem.HubDatasource;
			var folder = hubDataSource.GetOrCreateFolder(executionContext, new FolderRelativePath(hubItem.Item.RelativePath));
			if (folder != null)
			{
				folder = CreateOrganizedItemFromHubItem(folder, hubDataSource);
			}
			return folder;
		}

		/// <summary>
		/// Results are collected in this order: hub items converted to organized paths, then
		/// special folders, then the root when any requested path is empty. Paths that match
		/// nothing are simply left out. Temporary items with an empty path get a random Id, so
		/// OrganizeItems never treats them as the root; the final check adds it instead.
		/// </summary>
		public override IEnumerable<Item> GetItemsByPaths(ExecutionContext executionContext, IEnumerable<RelativePath> paths)
		{
			EnsureLogin(executionContext);

			var items = new List<Item>();

			//Since our root is different from hubs, handle the root special path ( empty relative path) in organizer / hubDataSources
			var tempItems = paths.Select(p => new Item(Guid.NewGuid().ToString("D", CultureInfo.InvariantCulture), //Id
			                                      NameFromRelativePath(p), //Name
			                                      p, //RelativePath
			                                      DateTime.MinValue, //Date Modified
			                                      DateTime.MinValue, //Date Created
			                                      false)).ToArray(); //Is Folder
			var organizer = OrganizeItems(tempItems);
			var hubItemsByHub = organizer.GetHubItems();
			foreach (var hubItems in hubItemsByHub)
			{
				var hubItemsParam = hubItems.Items.Select(p => new RelativePath(p.RelativePath)).ToArray();
				var subItems = hubItems.HubDatasource.GetItemsByPaths(executionContext, hubItemsParam);
				if (subItems != null && subItems.Any())
				{
					var organizedItems = ConvertHubItemsToOrganizedItems(subItems, hubItems);
					items.AddRange(organizedItems);
				}
			}

			//Check for special folders
			var specialFolders = tempItems.Select(i => GetSpecialFolder(i.RelativePath)).Where(i => i != null).ToArray();
			items.AddRange(specialFolders);

			if (paths.Select(p => p.Value).Any(p => AreStringsEqual(p, String.Empty)))
			{
				items.Add(Root);
			}
			return items.ToArray();
		}

		/// <summary>
		/// The result dictionary ignores key case. The connector's own id maps to Root. Any other
		/// id is deserialised, and ids without both a provider id and a lineage URN are skipped.
		/// URNs are batched per provider. Each returned item is matched back to the id the caller
		/// sent using a key built from the provider id and the lineage URN. Example: provider "h1"
		/// and lineage "u1" give the key "h1u1". Items with no matching key are dropped.
		/// </summary>
		public override IDictionary<string, Item> GetItemsByPermanentIds(ExecutionContext executionContext, IEnumerable<string> permanentIds)
		{
			EnsureLogin(executionContext);

			if (permanentIds == null || !permanentIds.Any())
			{
				return new Dictionary<string, Item>();
			}

			var allItems = new Dictionary<string, Item>(StringComparer.OrdinalIgnoreCase);
			var dataSourcePermanentId = GetDataSourcePermanentId(executionContext);
			// permanentUrnsByProvider is a dictionary of `key: ProviderId (WIP Hub ID)` & val: the lineage urns which refer to the referenced hubs,
			//   For each entry in the dictionary, WIP API will be called directly, with all of the references residing within this hub.
			var permanentUrnsByProvider = new Dictionary<string, List<Urn>>(StringComparer.OrdinalIgnoreCase);

			// A ProviderId + PermanentUrn Combination is unique within common cloud - a PermanentUrn can never appear under another provider.
			//   (PermanentUrns are files within a hub, so a ProviderId+PermanentUrn tell us everything we need to know about an object / item)
			//   Hence we're keeping a reverse-lookup mapping of the 2 "unique" identifiers to perform an O(1) Lookup later on.
			var keysToGroupedPermanentIds = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

			foreach (var permanentId in permanentIds)
			{
				// First, check if permanentId is the ConnectorRootId as this id can be used with the tie-manager process when searching for parents that live within this data source
				if (permanentId.Equals(dataSourcePermanentId, StringComparison.InvariantCulture))
				{
					allItems[dataSourcePermanentId] = this.Root;
				}
				else
				{
					var groupedPermanentId = GroupedPermanentId.Deserialize(permanentId);

					if (!string.IsNullOrEmpty(groupedPermanentId?.ProviderId) && !string.IsNullOrEmpty(groupedPermanentId.LineageUrn))
					{
						permanentUrnsByProvider.AddToValueCollection(groupedPermanentId.ProviderId, Urn.FromString(groupedPermanentId.LineageUrn));
						keysToGroupedPermanentIds[groupedPermanentId.ProviderId + groupedPermanentId.LineageUrn] = permanentId;
					}

				}
			}

			foreach (var providerId in permanentUrnsByProvider.Keys)
			{
				// Providers with no cached hub, and hubs whose details the cache cannot return,
				// are skipped without error.
				var hubProvider = GetHubDataSourceByWipId(providerId);

				if (hubProvider != null)
				{
					var response = hubProvider.GetItemsByPermanentUrns(executionContext, permanentUrnsByProvider[providerId]);
					var hubDetails = _hubCache.GetHubByWipId(providerId);


					if (response != null && hubDetails != null)
					{
						var items = ConvertHubItemsToOrganizedItems(response, hubProvider);

						foreach (var item in items)
						{
							var versionName = ItemFactory.GetPermanentUrn(item);
							// Rebuilds the lookup key from the hub root's Id and the item's
							// permanent URN. This only matches if the hub root Id equals the
							// provider id in the serialised permanent id, which is what
							// GetItemPermanentId writes.
							var keyForItemLookup = hubProvider.GetRoot().Id + versionName;

							if (keysToGroupedPermanentIds.TryGetValue(keyForItemLookup, out var originalPermanentId))
							{
								allItems[originalPermanentId] = item;
							}
						}
					}
				}
			}
			return allItems;
		}

		/// <summary>
		/// The constructor rejects a null configuration, so this dereference always has an object.
		/// </summary>
		public override string GetDataSourcePermanentId(ExecutionContext executionContext)
		{
			return _connectorConfiguration.ConnectorPermanentId;
		}

		/// <summary>
		/// The root gets the connector id. A hub item gets a serialised group of its version URN,
		/// permanent URN and hub root Id, the form GetItemsByPermanentIds parses back. Items
		/// outside any hub return null.
		/// </summary>
		public override string GetItemPermanentId(ExecutionContext executionContext, Item item)
		{
			EnsureLogin(executionContext);

			if (item.Id.Equals(Root.Id, StringComparison.InvariantCulture))
			{
                return GetDataSourcePermanentId(executionContext);
			}

			var hubItem = ConvertOrganizedItemToHubItem(item, ShutdownCancellationToken);
			if (hubItem != null)
			{
				var root = hubItem.HubDatasource.GetRoot();

				return GroupedPermanentId.Serialize(ItemFactory.GetVersionUrn(item), ItemFactory.GetPermanentUrn(item), root.Id);
			}
			return null;
		}

		/// <summary>
		/// Only hub items can be downloaded. The hub receives its own hub-local item, not the
		/// organized one.
		/// </summary>
		public override DownloadResponse Download(ExecutionContext executionContext, Item item, FilePath filePath)
		{
			EnsureLogin(executionContext);

			//Only works for file resource

			if (IsItemRoot(item) || IsSpecialFolder(item) )
			{
				throw new InvalidOperationException("Item can not be downloaded: " + item.RelativePath);
			}

			var hubItem = ConvertOrganizedItemToHubItem(item, ShutdownCancellationToken);
			if (hubItem != null)
			{
				return hubItem.HubDatasource.Download(executionContext, hubItem.Item, filePath);
			}
			throw new InvalidOperationException("Item can not be downloaded: " + item.RelativePath);
		}

		/// <summary>
		/// Checks run in a fixed order before any transfer: the target must not be the root or a
		/// special folder, the file must be within the throttling size limit, and references must
		/// stay in the target's hub. FileUploaded updates throttling only after the hub upload
		/// returns, so a throwing upload leaves it untouched. NewItem is rewritten to an organized
		/// path.
		/// </summary>
		public override UploadResponse Upload(ExecutionContext executionContext, Item parentFolder, FilePath filePath, ExistingItemInformation itemExistence, IEnumerable<ReferencedItem> childReferences, IEnumerable<ReferencedItem> circularReferencesToUploadedItem, IDictionary<string, string> versionIdentityProperties)
		{
			EnsureLogin(executionContext);

			if (IsItemRoot(parentFolder) || IsSpecialFolder(parentFolder))
			{
				// Normal flow is the GUI is supposed to prevent this
				var folderName = String.IsNullOrEmpty(parentFolder.RelativePath.Value) ? this.Root.Name : parentFolder.RelativePath.Value;
				var exMsg = string.Format(CultureInfo.CurrentCulture, Resources.ErrorUploadToFolder, folderName);

				var ex = new CommonExpectedException(CommonExpectedException.Reason.Unknown, exMsg, null)
				{
					AllowAutoRetry = false,
					AnalyticsMessage = "Cannot upload to root or special folder"
				};

				throw ex;
			}

			// Check throttling constraint
			if (!_throttlingManager.IsFileWithinSizeLimits(filePath))
			{
				var maxSizeFormatted = string.Format(new FileSizeFormatProvider(), "{0}", _throttlingManager.MaxFileSize);
				var exMsg = string.Format(CultureInfo.CurrentUICulture, Resources.MaxFileSizeErrorMessage, maxSizeFormatted);
				var ex = new CommonExpectedException(CommonExpectedException.Reason.Unknown, exMsg, null)
				{
					AllowAutoRetry = false
				};

				throw ex;
			}

			var hubItem = ConvertOrganizedItemToHubItem(parentFolder, ShutdownCancellationToken);
			if (hubItem != null)
			{
				ConvertOrganizedReferencedItemsToHubReferencedItems(childReferences, hubItem.HubDatasource);
				ConvertOrganizedReferencedItemsToHubReferencedItems(circularReferencesToUploadedItem, hubItem.HubDatasource);
				var hubDataSource = hubItem.HubDatasource;
				var uploadResponse = hubDataSource.Upload(executionContext, hubItem.Item, filePath, itemExistence, childReferences, circularReferencesToUploadedItem, versionIdentityProperties);

				// Adjust Throttling params
				_throttlingManager.FileUploaded();

				uploadResponse.NewItem = CreateOrganizedItemFromHubItem(uploadResponse.NewItem, hubDataSource);
				return uploadResponse;
			}
			throw new InvalidOperationException("Can not upload to folder: " + parentFolder.RelativePath);
		}

		/// <summary>
		/// The CanDelete check runs before the login check and rejects the whole batch if any item
		/// is read-only. Each hub deletes only its own items, and items outside every hub are
		/// ignored. The result carries deleted items only, converted to organized paths.
		/// </summary>
		public override CommandResult Delete(ExecutionContext executionContext, IEnumerable<Item> itemsToDelete)
		{
			if (itemsToDelete != null)
			{
				if (itemsToDelete.Any(i => !i.CanDelete))
				{
					throw new ArgumentException("Cannot delete readonly files or folders", nameof(itemsToDelete));
				}
			}

			EnsureLogin(executionContext);

			var deletedItems = new List<Item>();
			var organizer = OrganizeItems(itemsToDelete);
			var hubItemsByHub = organizer.GetHubItems();
			foreach (var hubItems in hubItemsByHub)
			{
				var deleted = hubItems.HubDatasource.Delete(executionContext, hubItems.Items);
				if (deleted != null)
				{
					var organizedItems = ConvertHubItemsToOrganizedItems(deleted, hubItems);
					deletedItems.AddRange(organizedItems);
				}
			}
			return new CommandResult(null, null, deletedItems);
		}

		/// <summary>
		/// The target must map to a hub. The sources must not include root or organization folders
		/// and must all belong to a single hub, otherwise NotImplementedException is thrown. The
		/// hub's result lists are rewritten to organized paths.
		/// </summary>
		public override CommandResult Move(ExecutionContext executionContext, IEnumerable<Item> itemsToMove, Item targetLocation)
		{
			EnsureLogin(executionContext);

			var organizer = OrganizeItems(itemsToMove);
			var targetHub = ConvertOrganizedItemToHubItem(targetLocation, ShutdownCancellationToken);
			if (targetHub == null)
			{
				throw new ArgumentOutOfRangeException(nameof(targetLocation));
			}

			if (organizer.ContainsRootedOrOrganizationFolders)
			{
				throw new ArgumentOutOfRangeException(nameof(itemsToMove));
			}

			if (organizer.HubDatasourcesByOrganizationPrefix.Count == 1)
			{
				var hubItem = organizer.GetHubItems()[0];
				var result = hubItem.HubDatasource.Move(executionContext, hubItem.Items, targetHub.Item);
				if (result.Created != null)
				{
					result.Created = ConvertHubItemsToOrganizedItems(result.Created, hubItem);
				}
				if (result.Deleted != null)
				{
					result.Deleted = ConvertHubItemsToOrganizedItems(result.Deleted, hubItem);
				}
				if (result.Updated != null)
				{
					result.Updated = ConvertHubItemsToOrganizedItems(result.Updated, hubItem);
				}
				return result;
			}
			throw new NotImplementedException();
		}

		public override CommandResult Rename(ExecutionContext executionContext, Item itemToRename, string newName)
		{
			EnsureLogin(executionContext);

			var hubItem = ConvertOrganizedItemToHubItem(itemToRename, ShutdownCancellationToken);
			if (hubItem == null)
			{
				throw new ArgumentOutOfRangeException(nameof(itemToRename));
			}

			var result = hubItem.HubDatasource.Rename(executionContext, hubItem.Item, newName);
			if (result.Created != null)
			{
				result.Created = ConvertHubItemsToOrganizedItems(result.Created, hubItem);
			}
			if (result.Deleted != null)
			{
				result.Deleted = ConvertHubItemsToOrganizedItems(result.Deleted, hubItem);
			}
			if (result.Updated != null)
			{
				result.Updated = ConvertHubItemsToOrganizedItems(result.Updated, hubItem);
			}
			return result;
		}

		/// <summary>
		/// References for root or organization folders are refused. The per-hub responses are
		/// merged, but only the referenced Items are converted to organized paths. References,
		/// missing references and errors are passed on as each hub returned them.
		/// </summary>
		public override GetReferenceResponse GetReferences(ExecutionContext executionContext, IEnumerable<Item> items)
		{
			EnsureLogin(executionContext);

			var organizer = OrganizeItems(items);
			if (organizer.ContainsRootedOrOrganizationFolders)
			{
				throw new InvalidOperationException("References not supported on group items");
			}

			var referencedItems = new List<Item>();
			var referenceErrors = new List<GetReferenceError>();
			var references = new List<Reference>();
			var missingReferences = new List<MissingReference>();
			var hubItemsByHub = organizer.GetHubItems();
			foreach (var hubItems in hubItemsByHub)
			{
				var hubResponse = hubItems.HubDatasource.GetReferences(executionContext, hubItems.Items);
				if (hubResponse.Items != null)
				{
					var organizedItems = ConvertHubItemsToOrganizedItems(hubResponse.Items, hubItems);
					referencedItems.AddRange(organizedItems);
				}
				if (hubResponse.ReferenceErrors != null)
				{
					referenceErrors.AddRange(hubResponse.ReferenceErrors);
				}
				if (hubResponse.References != null)
				{
					references.AddRange(hubResponse.References);
				}
				if (hubResponse.MissingReferences != null)
				{
					missingReferences.AddRange(hubResponse.MissingReferences);
				}
			}
			return new GetReferenceResponse(referencedItems, references, missingReferences, referenceErrors);
		}

		/// <summary>
		/// Blocks until the hub's asynchronous thumbnail request completes. Root, special folders
		/// and unmapped items get null.
		/// </summary>
		public override byte[] GetThumbnail(ExecutionContext executionContext, Item item, int maximumSize)
		{
			EnsureLogin(executionContext);

			if (IsItemRoot(item) || IsSpecialFolder(item))
			{
				return null;
			}

			var hubItem = ConvertOrganizedItemToHubItem(item, ShutdownCancellationToken);

			if (hubItem == null)
			{
				return null;
			}

			return hubItem.HubDatasource.GetThumbnailAsync(executionContext, hubItem.Item, maximumSize).GetSynchronousResult();
		}

		/// <summary>
		/// Root, special folders and items outside any hub are reported as Unchanged. Unlike most
		/// overrides, this one does not check the login first.
		/// </summary>
		public override VersionInformation GetVersionInformation(
			ExecutionContext executionContext,
			Item item,
			FilePath localFileName,
			DateTime versionIdentityCreateDate,
			DateTime versionIdentityLastModifiedDate,
			DateTime currentLastModifiedDate,
			IDictionary<string, string> versionIdentityProperties
		)
		{
			if (IsItemRoot(item) || IsSpecialFolder(item))
			{
				return VersionInformation.Unchanged;
			}

			var hubItem = ConvertOrganizedItemToHubItem(item, ShutdownCancellationToken);
			if (hubItem != null)
			{
				return hubItem.HubDatasource.GetVersionInformation(executionContext, hubItem.Item, localFileName, versionIdentityCreateDate, versionIdentityLastModifiedDate, currentLastModifiedDate, versionIdentityProperties);
			}
			return VersionInformation.Unchanged;
		}

		public override void SignOut(ExecutionContext executionContext)
		{
			throw new NotImplementedException();
		}

		public override void SignIn(ExecutionContext executionContext)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Opens the configured About link when one is set, otherwise a fixed help address.
		/// </summary>
		public override void About(ExecutionContext executionContext)
		{
			// Redirect to the "About" page
			Process.Start(!string.IsNullOrEmpty(_connectorConfiguration.AboutLink) ? _connectorConfiguration.AboutLink : "http://help.vendor.example/view/product/ENU");
		}

		/// <summary>
		/// GetTempItemId gives an empty path the root Id, so root lookups follow the same path as
		/// everything else. A null mapping returns null quietly, as the existing note explains.
		/// </summary>
		public override FilePath GetInventorProjectFile(ExecutionContext executionContext, RelativePath relativePathOfItem)
		{
			//Input is either a Workspace.Path / IItem.Path as it maybe relative to Workspace root or Item Root
			EnsureLogin(executionContext);

			// Create an item from the path and check if it can be converted to a HubItem
			var tempItem = new Item(GetTempItemId(relativePathOfItem), //ID is required to be able to convert hubItem to organizedItem (otherwise the workspace path and IV target path are off)
									String.Empty, //Name
									relativePathOfItem, //RelativePath
									DateTime.MinValue, //Date Modified
									DateTime.MinValue, //Date Created
									false); //Is Folder
			var hubItem = ConvertOrganizedItemToHubItem(tempItem, ShutdownCancellationToken);
			if (hubItem == null)
			{
				// probably at the root level, so we'll return null without logging the error,
				// otherwise every FileBrowser Inventor Project File lookup will spiral out of control.
				return null;
			}
			return GetOrCreateInventorProjectFile(executionContext, hubItem);
		}

		/// <summary>
		/// Nothing is allowed for an unmapped target, for root or organization sources, or for
		/// sources that span several hubs. Within one hub, a request for exactly Copy is refused
		/// with a reason, and Move is left to the hub's CanMoveFilesToFolder. Across hubs only Copy
		/// is allowed. Example: Move|Copy inside one hub is not exactly Copy, so the hub decides on
		/// Move. At least one source must map to a hub, or First() throws on the empty map.
		/// </summary>
		public override AllowedFileOperationResults IsFileOperationAllowed(ExecutionContext executionContext, IEnumerable<RelativePath> sourceItems, FolderRelativePath targetFolder, FileOperation allowedOperations)
		{
			EnsureLogin(executionContext);

			var items = sourceItems.Select(i =>
												  new Item(GetTempItemId(i), //Id is required to be able to convert hubItem to organizedItem (otherwise the workspace path and IV target path are off)
															  String.Empty, //Name
															  i, //RelativePath
															  DateTime.MinValue, //Date Modified
															  DateTime.MinValue, //Date Created
															  false)).ToArray(); //Is Folder
			var targetItem = new Item(GetTempItemId(targetFolder), //Id is required to be able to convert hubItem to organizedItem (otherwise the workspace path and IV target path are off)
									 String.Empty, //Name
									 targetFolder, //RelativePath
									 DateTime.MinValue, //Date Modified
									 DateTime.MinValue, //Date Created
									 false); //Is Folder

			FileOperation result = FileOperation.None;
			string reason = null;

			var organizer = OrganizeItems(items);
			var targetHubItem = ConvertOrganizedItemToHubItem(targetItem, ShutdownCancellationToken);

			if (targetHubItem == null)
			{
				result = FileOperation.None;
			}
			else if (organizer.ContainsRootedOrOrganizationFolders)
			{
				result = FileOperation.None;
			}
			else if (organizer.HubDatasourcesByOrganizationPrefix.Count > 1)
			{
				result = FileOperation.None;
			}
			else if (AreStringsEqual(organizer.HubDatasourcesByOrganizationPrefix.First().Key, targetHubItem.HubDatasource.OrganizationPrefix))
			{
				// Same hub - copy is not allowed, move depends on the hub
				var relativePaths = organizer.GetHubItems()[0].Items.Select(i => i.RelativePath.Value).ToArray();
				if (allowedOperations == FileOperation.Copy)
				{
					result = FileOperation.None;
					reason = Resources.SameHubExportErrorMsg;
				}
				else
				{
					var allowed = allowedOperations.HasFlag(FileOperation.Move) && targetHubItem.HubDatasource.CanMoveFilesToFolder(relativePaths, targetHubItem.Item.RelativePath.Value, out reason);
					result = allowed ? FileOperation.Move : FileOperation.None;
				}
			}
			else
			{
				// NOTE: Cross-hub copy allowed
				result = allowedOperations.HasFlag(FileOperation.Copy) ? FileOperation.Copy : FileOperation.None;
			}
			return new AllowedFileOperationResults(result) { ReasonForDenial = reason };
		}

		/// <summary>
		/// The resource key is the id with "Property" appended. ResourceManager returns null for an
		/// unknown key, and a missing resource set is caught and turned into an empty string.
		/// </summary>
		public override string GetPropertyDisplayNameFromSystemName(string propertyDefinitionId)
		{
			var rm = new System.Resources.ResourceManager(typeof(Resources));
			try
			{
				return rm.GetString(propertyDefinitionId + "Property");
			}
			catch (System.Resources.MissingManifestResourceException)
			{
			}
			return "";
		}

		/// <summary>
		/// The parent folder must map to a single hub. Its hub-local item is the first grouped
		/// item, and the new folder comes back converted to an organized path.
		/// </summary>
		public override Item NewFolder(ExecutionContext executionContext, Item parentFolder, string desiredPrefix, IEnumerable<RelativePath> existingItemsWithPrefix)
		{
			EnsureLogin(executionContext);

			var organizer = OrganizeItems(new[] { parentFolder });
			if (organizer.ContainsRootedOrOrganizationFolders)
			{
				throw new InvalidOperationException();
			}

			if (organizer.HubDatasourcesByOrganizationPrefix.Count == 1)
			{
				var hubItems = organizer.GetHubItems()[0];
				var parentHubItem = hubItems.Items[0];
				var hubProvider = hubItems.HubDatasource;
				var newFolder = hubProvider.NewFolder(executionContext, parentHubItem, desiredPrefix, existingItemsWithPrefix);
				if (newFolder != null)
				{
					newFolder = CreateOrganizedItemFromHubItem(newFolder, hubProvider);
				}
				return newFolder;
			}
			throw new NotImplementedException();
		}

		/// <summary>
		/// Tries hubs in the order the cache returns them, creating hub data sources lazily. The
		/// first hub that reports Supported with an item wins. Hubs that cannot be bound are logged
		/// and skipped, and when no hub succeeds the result is NotSupported.
		/// </summary>
		public override GetItemFromDataResponse GetItemFromData(ExecutionContext executionContext, string data)
		{
			EnsureLogin(executionContext);

			/*
			 WIP hubs are provisioned lazily. So if we don't already have a HubDataSource that has this item on its hub activated,
			 we need to loop through all hubs until we find one that works by attempting to bind to the
			 hub specified in the URI. Once we find our HubDataSource, we call that hub-datasource's corresponding method
			 to get the item and organize it
			 */
			var hubs = _hubCache.GetHubs();

			foreach (var hub in hubs)
			{
				var hubDataSource = GetHubDataSourceForHub(hub);
				if (hubDataSource == null)
				{
					CoreServices?.Logger?.Log(LogType.Error, "Could not bind to hub '{HubName}'", hub.Name);
					continue;
				}

				if (GetItemFromDataForHubDataSource(executionContext, hubDataSource, data, out var itemFromData))
				{
					return itemFromData;
				}
			}

			return new GetItemFromDataResponse(GetItemFromDataResponse.DataFormatStatus.NotSupported);
		}

		/// <summary>
		/// Returns false, with a null out value, when the format is not Supported or no item came
		/// back. Otherwise the item is converted to an organized path.
		/// </summary>
		protected bool GetItemFromDataForHubDataSource(ExecutionContext executionContext, IHubDataSource hubDataSource, string data, out GetItemFromDataResponse getItemFromDataResponse)
		{
			getItemFromDataResponse = null;

			var response = hubDataSource.GetItemFromData(executionContext, data);
			var item = response.Item;

			if (response.DataFormat != GetItemFromDataResponse.DataFormatStatus.Supported || item == null)
			{
				return false;
			}

			Item newItem;

			newItem = CreateOrganizedItemFromHubItem(item, hubDataSource);
			getItemFromDataResponse = new GetItemFromDataResponse(newItem);
			return true;
		}

		public override IDictionary<RelativePath, string> GetOverridePathPrefixForRelatedData(ExecutionContext executionContext, IEnumerable<RelativePath> paths)
		{
			EnsureLogin(executionContext);

			return GetOverridePathPrefixForRelatedData(paths);
		}

		/// <summary>
		/// Only cancels the shared token, which every hub conversion and every hub data source
		/// received. Nothing is disposed here.
		/// </summary>
		public override void Shutdown(ExecutionContext executionContext)
		{
			_shutdownCancellationSource.Cancel();
		}

		public override TranslationResponse TranslateItem(ExecutionContext executionContext, Item item, string translationType, string outputPath, StringProperty[] customParameters)
		{
			EnsureLogin(executionContext);

			//Only works for file resource

			if (IsItemRoot(item) || IsSpecialFolder(item))
			{
				return new TranslationResponse { Status = TranslationResponse.TranslationStatus.NotSupported };
			}

			var hubItem = ConvertOrganizedItemToHubItem(item, ShutdownCancellationToken);
			if (hubItem == null)
			{
				return new TranslationResponse { Status = TranslationResponse.TranslationStatus.NotSupported };
			}

			return hubItem.HubDatasource.TranslateItem(executionContext, hubItem.Item, translationType, outputPath, customParameters);
		}

		public override LockResponse LockFile(ExecutionContext executionContext, Item item)
		{
			return LockUnlockStub(item);
		}

		public override LockResponse UnlockFile(ExecutionContext executionContext, Item item)
		{
			return LockUnlockStub(item);
		}

		/// <summary>
		/// Always reports LockNotSupported for the item's Id. Check rejects a null item.
		/// </summary>
		private static LockResponse LockUnlockStub(Item item)
		{
			Autodesk.Extensions.Check.IsNotNull(item, nameof(item));

			return new LockResponse(item.Id, LockResult.LockNotSupported, Resources.LockingNotSupported);
		}

		/// <summary>
		/// Every item is reported as NotLocked, with the lock features hidden.
		/// </summary>
		public override LockStatusResponse GetLockStatus(ExecutionContext executionContext, IEnumerable<Item> items)
		{
			Autodesk.Extensions.Check.IsNotNull(items, nameof(items));

			return new LockStatusResponse(items.Select(i => new LockStatus(i.Id, LockState.NotLocked, string.Empty, DateTime.MinValue, FeatureAvailability.Hidden, FeatureAvailability.Hidden)));
		}

		#endregion DriveDataSource Overrides

		#region Public Props

		/// <summary>
		/// Assigned only in Initialize, so it is null until then.
		/// </summary>
		public virtual Item Root { get; private set; }

		public bool CanDeleteFolders
		{
			get { return _connectorConfiguration.CanDeleteFolders; }
		}

		#endregion

		#region IDisposable

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Disposes the hub cache and the token source whatever the value of disposing. After this,
		/// reading ShutdownCancellationToken throws ObjectDisposedException.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (_hubCache != null)
			{
				_hubCache.Dispose();
			}
			_shutdownCancellationSource.Dispose();
		}

		#endregion IDisposable

		#region Misc

		/// <summary>
		/// The context is unused. Delete calls this only after its read-only check.
		/// </summary>
		protected internal void EnsureLogin(ExecutionContext context)
		{
			// This doesn't prompt for a login if the user has logged out
			if (!CoreServices.SingleSignOnService.IsLoginValid())
			{
				throw new AuthenticationFailedException(false);
			}
		}

		/// <summary>
		/// Joins the prefix and the path with Path.Combine. Example: prefix "HubA" and path
		/// "Folder\file.txt" give "HubA\Folder\file.txt". A rooted path would drop the prefix.
		/// </summary>
		protected static RelativePath AddPrefixToPath(RelativePath relativePath, string pathPrefix)
		{
			return new RelativePath(Path.Combine(pathPrefix, relativePath));
		}

		protected static HubItem CreateHubItem(Item item, IHubDataSource provider)
		{
			return new HubItem { Item = item, HubDatasource = provider };
		}

		/// <summary>
		/// Workspace location joined with the hub's organization prefix; for example, a prefix
		/// "HubA" gives the location followed by "\HubA".
		/// </summary>
		protected string GetWorkspaceRootForHub(IHubDataSource hubDataSource)
		{
			var organizationPrefix = hubDataSource.OrganizationPrefix;
			return Path.Combine(Configuration.WorkspaceLocation, organizationPrefix);
		}

		#endregion

		#region items - organize by type into root, hubs, special folders

		/// <summary>
		/// Compares Ids case-insensitively. Temporary items with a random GUID Id can never match.
		/// </summary>
		internal static bool IsItemRoot(Item item)
		{
			return AreStringsEqual(item.Id, RootId);
		}

		/// <summary>
		/// Works on copies of the items, so the callers' items are not changed. A root item is
		/// stored (the last one wins) and special folders are listed. The organized copies of hub
		/// items are grouped by their hub's prefix, with one data source kept per prefix. Items
		/// that map to no hub are left out of every group.
		/// </summary>
		private ItemOrganizer OrganizeItems(IEnumerable<Item> items)
		{
			var organizer = new ItemOrganizer();
			var itemsArray = items.Select(i => new Item(i)).ToArray();

			/*If an item is a group item (Root, Hub, Folder), set it as-is. Otherwise, look up the hub it belongs to */
			for (int i = 0; i < itemsArray.Length; i++)
			{
				var item = itemsArray[i];

				if (IsItemRoot(item))
				{
					organizer.RootItem = itemsArray[i];
					continue;
				}
				if (IsSpecialFolder(item))
				{
					organizer.SpecialFolders.Add(item);
					continue;
				}

				var hubItem = ConvertOrganizedItemToHubItem(item, ShutdownCancellationToken);
				if (hubItem != null)
				{
					var hubDataSource = hubItem.HubDatasource;
					var organizationPrefix = hubDataSource.OrganizationPrefix;
					organizer.HubDatasourcesByOrganizationPrefix[organizationPrefix] = hubDataSource;
					organizer.HubItemsByOrganizationPrefix.AddToValueCollection(organizationPrefix, item);
				}
			}
			return organizer;
		}

		/// <summary>
		/// Splits on the first backslash only. Example: "HubA\Folder\file.txt" gives "HubA" and
		/// "Folder\file.txt". With no backslash, or one at index 0, the whole path is the top level
		/// and the remainder is empty. Forward slashes are not split.
		/// </summary>
		protected static ParsedPath RemoveTopLevelFolderFromPath(RelativePath path)
		{
			const char dirSeparator = '\\';
			var dirSeparatorIndex = path.Value.IndexOf(dirSeparator);
			if (dirSeparatorIndex > 0)
			{
				var firstDir = path.Value.Substring(0, dirSeparatorIndex);
				var restOfPath = path.Value.Remove(0, dirSeparatorIndex + 1);
				return new ParsedPath { TopLevelFolder = new RelativePath(firstDir), RemainingPath = new RelativePath(restOfPath) };
			}
			return new ParsedPath { TopLevelFolder = path, RemainingPath = new RelativePath(String.Empty) };
		}

		#endregion

		#region Convert items - from organized to hub and vice versa

		/// <summary>
		/// Despite the name, this only checks the references and changes nothing. Each reference
		/// that maps to a hub must have the same hub Id, compared ordinally, as the upload target.
		/// References outside every hub pass without a check.
		/// </summary>
		private void ConvertOrganizedReferencedItemsToHubReferencedItems(IEnumerable<ReferencedItem> referencedItems, IHubDataSource expectedProvider)
		{
			if (referencedItems == null)
			{
				return;
			}

			var expectedHubId = expectedProvider.HubDetails.Id;
			var organizedRefItems = referencedItems.ToArray();
			foreach (var organizedReferencedItem in organizedRefItems)
			{
				var organizedItem = organizedReferencedItem.Item;
				var referencedHubItem = ConvertOrganizedItemToHubItem(organizedItem, ShutdownCancellationToken);
				if (referencedHubItem != null)
				{
					var actualHubId = referencedHubItem.HubDatasource.HubDetails.Id;
					if (!String.Equals(expectedHubId, actualHubId, StringComparison.Ordinal))
					{
						throw new InvalidReferenceException(String.Format(CultureInfo.CurrentUICulture, Resources.CrossHubReferencesAreNotAllowed, organizedItem.RelativePath.Value, expectedProvider.OrganizationPrefix));
					}
				}
			}
		}

		private IEnumerable<Item> ConvertHubItemsToOrganizedItems(IEnumerable<Item> items, HubItems hubItems)
		{
			return ConvertHubItemsToOrganizedItems(items, hubItems.HubDatasource);
		}

		private IEnumerable<Item> ConvertHubItemsToOrganizedItems(IEnumerable<Item> items, HubItem hubItem)
		{
			return ConvertHubItemsToOrganizedItems(items, hubItem.HubDatasource);
		}

		/// <summary>
		/// A null input gives an empty sequence. ToList converts every item at once rather than
		/// lazily.
		/// </summary>
		private IEnumerable<Item> ConvertHubItemsToOrganizedItems(IEnumerable<Item> items, IHubDataSource provider)
		{
			if (items == null)
			{
				return Enumerable.Empty<Item>();
			}
			return items.Select(i => CreateOrganizedItemFromHubItem(i, provider)).ToList();
		}

		/// <summary>
		/// Copies the hub item and changes only its path and name. The path comes from the abstract
		/// conversion with the hub's prefix, and the name is the last segment of the new path.
		/// </summary>
		protected Item CreateOrganizedItemFromHubItem(Item item, IHubDataSource hubDataSource)
		{
			var hubDataSourceOrgPrefix = hubDataSource.OrganizationPrefix;
			var newRelativePath = this.ConvertHubPathToOrganizedPath(item.RelativePath, hubDataSourceOrgPrefix);
			var newName = Path.GetFileName(newRelativePath);
			var newItem = new Item(item);
			newItem.Name = newName;
			newItem.RelativePath = newRelativePath;
			return newItem;
		}

		#endregion

		#region Hub Data Source Caching

		protected IEnumerable<IHubDetails> GetHubs()
		{
			return _hubCache.GetHubs();
		}

		/// <summary>
		/// Only marks the cache dirty; the hubs are not reloaded here.
		/// </summary>
		protected void ClearHubCache()
		{
			_hubCache.SetCacheDirty();
		}

		protected IHubDataSource GetHubDataSourceByName(string name)
		{
			var cachedHub = _hubCache.GetHubByName(name);
			return GetHubDataSourceForHub(cachedHub);
		}

		/// <summary>
		/// A null result is not cached, so the next call asks single sign-on again.
		/// </summary>
		protected UserInfo GetUserInfoFromCache()
		{
			if (_userInfoCache == null)
			{
				_userInfoCache = CoreServices?.SingleSignOnService?.GetUserInfo();
			}
			return _userInfoCache;
		}

		private static string NameFromRelativePath(string path)
		{
			return Path.GetFileName(path) ?? string.Empty;
		}

		/// <summary>
		/// The lock makes the factory run at most once per details instance. uniqueRootId is used
		/// only when the entry is first created; later calls with another id get the existing data
		/// source.
		/// </summary>
		internal virtual IHubDataSource GetOrCreateHubDataSource(IHubDetails hub, string uniqueRootId)
		{
			lock(locker)
			{
				return _hubDetailsToHubDataSource.GetValue(hub, (h) => CreateHubDataSourceForHub(h, uniqueRootId));
			}
		}

		/// <summary>
		/// Each hub gets its own clone of the settings with hub-specific URIs, so the shared
		/// settings never change. The hub also gets a fresh ExecutionContext, the shutdown token
		/// and the connector's default request id prefix.
		/// </summary>
		protected virtual IHubDataSource CreateHubDataSourceForHub(IHubDetails hubDetails, string uniqueRootId)
		{
			var serverSettings = CreateAdjustedServerSettingsForHub(_serverSettings as ServerSettings, hubDetails);
			var organizationPrefix = GetOrganizationPrefixForHub(hubDetails);
			var hubDataSource = _hubDataSourceFactory.CreateAndInitializeHubDataSource(CoreServices, _connectorConfiguration.DefaultRequestIdPrefix, hubDetails, organizationPrefix, ShutdownCancellationToken, _connectorConfiguration.CanDeleteFolders,  new ExecutionContext(), uniqueRootId, serverSettings, _fileTransfererFactory, hubDetails.Name);
			return hubDataSource;
		}

		/// <summary>
		/// Uses the given id as the unique root id, not the WipId stored on the cached hub.
		/// </summary>
		protected IHubDataSource GetHubDataSourceByWipId(string uniqueRootId)
		{
			var cachedHub = _hubCache.GetHubByWipId(uniqueRootId);
			return GetHubDataSourceForHub(cachedHub, uniqueRootId);
		}

		protected IHubDataSource GetHubDataSourceForHub(IHubDetails hub)
		{
			if (hub == null)
			{
				return null;
			}
			return GetHubDataSourceForHub(hub, hub.WipId);
		}

		private IHubDataSource GetHubDataSourceForHub(IHubDetails hub, string uniqueRootId)
		{
			if (hub == null)
			{
				return null;
			}
			return GetOrCreateHubDataSource(hub, uniqueRootId);
		}

		#endregion

		#region Misc

		/// <summary>
		/// Puts the prefix into the {0} placeholder and appends the postfix. Example: "{0}-hub"
		/// with "abc" and "/xyz" gives "abc-hub/xyz".
		/// </summary>
		protected static string AdjustA360Uri(string a360UriFormatString, string prefix, string postfix)
		{
			return String.Format(CultureInfo.InvariantCulture, a360UriFormatString, prefix) + postfix;
		}

		private static ServerSettings CreateAdjustedServerSettingsForHub(ServerSettings serverSettings, IHubDetails hubDetails)
		{
			var clone = new ServerSettings(serverSettings);
			AdjustServerSettingsUris(clone, hubDetails);
			return clone;
		}

		private static void AdjustServerSettingsUris(ServerSettings serverSettings, IHubDetails hubDetails)
		{
			string prefix = hubDetails.Prefix;
			var postfix = GetA360UriPostFix(hubDetails);
			AdjustServerSettingsUris(serverSettings, prefix, postfix);
		}

		/// <summary>
		/// Changes the given settings in place, both FusionHubUri and A360BrowserUri.
		/// </summary>
		public static void AdjustServerSettingsUris(ServerSettings serverSettings, string prefix, string postfix)
		{
			serverSettings.FusionHubUri = AdjustA360Uri(serverSettings.FusionHubUri, prefix, postfix);
			serverSettings.A360BrowserUri = AdjustA360Uri(serverSettings.A360BrowserUri, prefix, postfix);
		}

		/// <summary>
		/// Ordinal and case-insensitive. Two nulls count as equal.
		/// </summary>
		protected static bool AreStringsEqual(string s1, string s2)
		{
			return string.Equals(s1, s2, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Only drive and personal editions get a postfix: a slash followed by the decoded hub
		/// identifier. Every other case, including a failed decode or a missing edition prefix,
		/// gives an empty string.
		/// </summary>
		private static string GetA360UriPostFix(IHubDetails hub)
		{
			if(!hub.IsDriveEdition && !hub.IsPersonalEdition)
			{
				return "";
			}

			var encodedHubIdentifier = ConvertBase64EncodedHubIdtoHubIdentifier(hub);
			if (string.IsNullOrEmpty(encodedHubIdentifier))
			{
				return "";
			}

			var patch =  "/" + encodedHubIdentifier;

			return patch;
		}

		/// <summary>
		/// Removes the edition name and a colon from the decoded id. Example: with Edition "E", a
		/// decoded id of "E:abc" gives "abc".
		/// </summary>
		private static string ConvertBase64EncodedHubIdtoHubIdentifier(IHubDetails hub)
		{
			var idString = TryConvertFromBase64String(hub.Id );
			if (string.IsNullOrEmpty(idString))
			{
				return null;
			}

			var prefixToRemove = hub.Edition + ":";
			return RemovePrefix(idString, prefixToRemove);
		}

		/// <summary>
		/// Removes the first case-insensitive match, wherever it occurs and not only at the start.
		/// Example: "xE:abc" without "E:" becomes "xabc". Returns null when there is no match.
		/// </summary>
		private static string RemovePrefix(string str, string prefix)
		{
			var index = str.IndexOf(prefix, StringComparison.OrdinalIgnoreCase);
			if (index < 0)
			{
				return null;
			}

			return str.Remove(index, prefix.Length);
		}

		/// <summary>
		/// Only FormatException is turned into null; every other exception is rethrown.
		/// </summary>
		private static string TryConvertFromBase64String(string str)
		{
			try
			{
				return SafeBase64.SafeUrlDecode_RFC6920(str);
			}
			catch (Exception ex)
			{
				if (ex is FormatException)
				{
					// if the strings is not a base64 string
					return null;
				}
				throw;
			}
		}

		/// <summary>
		/// An empty path gives RootId so that IsItemRoot recognises the root. Any other path gets a
		/// new GUID on each call, so no two temporary items share an Id.
		/// </summary>
		private static string GetTempItemId(string itemRelativePath)
		{
            return string.IsNullOrEmpty(itemRelativePath) ? RootId : Guid.NewGuid().ToString("D", CultureInfo.InvariantCulture);
		}

		#endregion Misc
	}
}
