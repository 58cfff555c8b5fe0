/*
 * Hosts the data source connectors behind the mounted drives. CreateAsync loads the connector
 * factories, attaches the online, workspace and offline add-in tokens to them, loads the bridges,
 * and then builds a primary provider plus a disk-backed workspace provider for every configured
 * instance. Each provider pair is then mounted. The instance map `_dataSourceProviderInstances`
 * and the factory map `_availableDataSourceProviders` are shared by creation, refresh, lookup,
 * repair and shutdown. Fixed-drive refresh and factory shutdown serialize on
 * `_driveSyncronization`. Each started add-in process is recorded through `_assmVersion` so
 * external tooling can tell processes apart.
 */
using System;
using System.AddIn.Hosting;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common;
using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Common.Windows.Extensions;
using Autodesk.Extensions;
using Melvitia.AddIns.Host.Maf;
using Melvitia.AddIns.Host.Maf.DataSourceHost;
using Melvitia.AddIns.Host.Maf.Exceptions;
using Melvitia.AddIns.Host.Maf.Utilities;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges;
using Melvitia.Common.Contracts;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Collections;
using Melvitia.Common.Utilities.Controls.TrayTooltipWindow;
using Melvitia.Common.Utilities.FeatureFlags;
using Melvitia.Common.Utilities.Interfaces;
using Melvitia.Common.Utilities.Net;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.Server.Core.Configuration;
using Melvitia.Server.Core.Configuration.Serialization;
using Melvitia.Server.Core.Exceptions;
using Melvitia.Server.Core.Extensions;
using Melvitia.Server.Core.Messaging;
using Melvitia.Server.Core.Properties;
using Melvitia.Server.Core.Providers;
using Melvitia.Server.Core.Utils;
using static Melvitia.Server.Core.Utils.Logging;
using DataSourceInstance = Melvitia.Server.Core.Configuration.DataSourceInstance;
using IDataSourceInstance = Melvitia.Server.Core.Configuration.IDataSourceInstance;
using DataSourceBridge = Melvitia.Server.Core.Configuration.DataSourceBridge;
using Mapping = Melvitia.Server.Core.Configuration.Mapping;
using IMapping = Melvitia.Server.Core.Configuration.IMapping;
using SingleSignOnEnvironment = Melvitia.Common.Contracts.Currency.SingleSignOnEnvironment;
using ConnectivityState = Melvitia.Common.Utilities.Net.ConnectivityState;
using ExecutionContext = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext;
using FolderPath = Autodesk.Common.IO.FolderPath;
using FilePath = Autodesk.Common.IO.FilePath;
using File = System.IO.File;
using ILogger = Autodesk.Common.Logging.ILogger;
using RelativePath = Autodesk.Common.IO.RelativePath;
using LogType = Autodesk.Common.Logging.LogType;

namespace Melvitia.Server.Core.DataSourceHost
{
  /// <summary>
  /// Central registry of provider instances and connector factories. Callers get one only through
  /// CreateAsync, because the constructor is private and the loading steps must run in a set order.
  /// It also acts as the `IProviderRepairer` that restarts crashed connector and bridge processes.
  /// </summary>
  internal sealed class DataSourceHost : IProviderRepairer
  {
    #region Static Fields

    /// <summary>
    /// Combined with the caller's member name to form the error template. For example, a connector
    /// failure inside CreateFixedDrivesIfSupported is posted as "Unexpected Exception within
    /// DataSourceHost: CreateFixedDrivesIfSupported".
    /// </summary>
    private const string UnexpectedExceptionPrefix = "Unexpected Exception within DataSourceHost: ";
    /// <summary>
    /// Instance name given to every temporary disk provider. IsTemporaryDiskProvider compares
    /// against it case-insensitively, so any configured instance that happens to carry the same
    /// name is also treated as temporary.
    /// </summary>
    private static readonly string TempDiskProviderInstanceName = Resources.LocalDisk;

    #endregion

    #region ConnectorFactoryAddinTokenPair

    /// <summary>
    /// Links one connector factory to the add-in tokens discovered for it afterwards. Both token
    /// properties start null and are filled by the token passes in CreateAsync; `DisallowNull`
    /// forbids writing null back.
    /// </summary>
    private sealed class ConnectorFactoryAddinTokenPair
    {
      public ConnectorFactoryAddinTokenPair(IDataSourceConnectorFactory factory)
      {
        // A factory is mandatory; the tokens are optional because discovery may not find a
        // matching add-in.
        Check.IsNotNull(factory, nameof(factory));
        Factory = factory;
      }

      /// <summary>
      /// Factory whose UniqueId is this pair's key in `_availableDataSourceProviders`.
      /// </summary>
      public IDataSourceConnectorFactory Factory { get; }

      /// <summary>
      /// Set by AddTokensToAvailableDataSourceProviders. The workspace pass runs after the online
      /// pass and replaces a token already set for the same id.
      /// </summary>
      [DisallowNull]
      public AddInToken? Token { get; set; }

      /// <summary>
      /// Set by AddOfflineTokensToAvailableDataSourceProviders; GetOrCreateInstance uses it instead
      /// of Token when connectivity is offline.
      /// </summary>
      [DisallowNull]
      public AddInToken? OfflineToken { get; set; }
    }
    #endregion

    #region Fields
    /// <summary>
    /// Instance Guid to provider, holding primaries and their workspace providers alike (workspace
    /// ones have `WorkspaceFor` set). CreateAsync replaces the constructor's empty map with the
    /// result of LoadInstancesAsync.
    /// </summary>
    private ConcurrentDictionary<Guid, ICoreProvider> _dataSourceProviderInstances;
    private readonly IFacilities _facilities;

    /// <summary>
    /// Definition id that selects the disk connector. LoadInstancesAsync loads nothing without it,
    /// every workspace and temporary provider is created from it, and CreateAsync keeps it out of
    /// the connect menu.
    /// </summary>
    internal const string DiskDataSourceDefinitionId = "fb56f0d8-9804-4876-97b7-45a33f989b46";

    /// <summary>
    /// Temporary disk provider created once by CreateTempProvider. It is handed to every
    /// CoreProvider through ProviderAddInInformation and shut down in ShutdownAsync.
    /// </summary>
    private IDriveDataSource? _diskTempLocationProvider;
    /// <summary>
    /// Add-in process hosting the temporary disk provider. LoadInstancesAsync shuts down any
    /// earlier one before starting a replacement.
    /// </summary>
    private AddInProcess? _diskProcess;
    /// <summary>
    /// Per-process temp folder of the temporary provider, deleted by CleanupTempProviderDirectory;
    /// null until CreateTempProvider runs.
    /// </summary>
    private string? _diskTempLocationProviderWorkingDirectory;

    /// <summary>
    /// Set once factories are shut down and never reset. Fixed-drive creation and removal check it
    /// so a refresh racing with shutdown does nothing further.
    /// </summary>
    private bool _shutdownInitiated;
    private readonly IDataSourceConnectorLoader _connectorLoader;
    private readonly ILogger? _logger;

    /// <summary>
    /// Throws through GetNonNullOrThrow when the facilities carry no mounter, so a returned value
    /// is never null despite the nullable type.
    /// </summary>
    private IDriveMounter? DriveMounter => _facilities.DriveMounter.GetNonNullOrThrow(nameof(DriveMounter));

    private IAddInUtils AddInUtils => _facilities.AddInUtils;

    private IFeatureFlags FeatureFlags => _facilities.FeatureFlags;

    /// <summary>
    /// Bridges handed to every CoreProvider built here; replaced by LoadBridgesAsync during
    /// CreateAsync and emptied by ShutdownAsync.
    /// </summary>
    private List<IBridgeWrapper> _bridges = new();

    /// <summary>
    /// Factory UniqueId to factory plus tokens. Token lookups (FindToken, GetOrCreateInstance) and
    /// fixed-drive refresh all read it; shutdown clears it.
    /// </summary>
    private Dictionary<Guid, ConnectorFactoryAddinTokenPair> _availableDataSourceProviders = new();

    /// <summary>
    /// Held across the parallel fixed-drive pass and across factory shutdown, so factories are
    /// never shut down while a refresh is enumerating them.
    /// </summary>
    private readonly object _driveSyncronization = new();
    #endregion

    #region Constructors

    /// <summary>
    /// `_logger` stays null when the facilities or their logger are null; every log call in this
    /// class uses `?.` for that reason.
    /// </summary>
    private DataSourceHost(IConfigurationManager configurationManager, IFacilities facilities, IDataSourceConnectorLoader connectorLoader)
    {
      Check.IsNotNull(connectorLoader, nameof(connectorLoader));
      _connectorLoader = connectorLoader;
      _dataSourceProviderInstances = new ConcurrentDictionary<Guid, ICoreProvider>();
      ConfigurationManager = configurationManager;
      _facilities = facilities;
      _logger = facilities?.Logger?.CreateContextLogger(Common.Utilities.Tags.DataSourceHost);
    }
    #endregion

    #region Properties

    /// <summary>
    /// Throws instead of returning null if `_bridges` has been cleared to null.
    /// </summary>
    public IEnumerable<IBridgeWrapper> Bridges => _bridges.GetNonNullOrThrow(nameof(_bridges));

    internal IConfigurationManager ConfigurationManager { get; private set; }
    #endregion

    /// <summary>
    /// Builds a ready host. The steps depend on each other: the token passes index into the factory
    /// dictionary, so factories must be loaded first, and instances read both token kinds. Bridges
    /// come before instances because every CoreProvider receives `_bridges`.
    /// </summary>
    public static async Task<DataSourceHost> CreateAsync(CoreExecutionContext context, IConfigurationManager configurationManager, IFacilities facilities, IDataSourceConnectorLoader connectorLoader)
    {
      using IPerformanceLog? logger = facilities.Logger?.CreatePerformanceLog(LogType.VERBOSE, Common.Utilities.Tags.DataSourceHost);

      // Clears identity records left by earlier runs before any new add-in process is recorded.
      ClearAllAddinProcessIdentities();

      var host = new DataSourceHost(configurationManager, facilities, connectorLoader);

      // Replaces the empty field-initialized dictionary; the three token passes below fill the
      // pairs it holds.
      host._availableDataSourceProviders = await host.LoadAvailableProvidersAsync().ConfigureAwait(false);

      // Online tokens go into Token first; the workspace pass that follows may replace them for
      // the same factory id.
      await host.ObtainOnlineInstanceTokensAsync().ConfigureAwait(false);

      await host.ObtainWorkspaceInstanceTokensAsync().ConfigureAwait(false);

      // Offline tokens are matched by each factory's associated offline id rather than by its own
      // id.
      await host.ObtainOfflineInstanceTokensAsync().ConfigureAwait(false);

      // Loaded before instances so that providers created in LoadInstancesAsync receive the loaded
      // bridges.
      host._bridges = await host.LoadBridgesAsync(context.ToHostViewsContext()).ConfigureAwait(false);

      // Connectivity is read once here and decides, for every instance loaded at start-up, whether
      // the online or offline token is activated.
      host._dataSourceProviderInstances = await host.LoadInstancesAsync(context, facilities.ConnectivityManager.ConnectivityState).ConfigureAwait(false);

      // Logs one line per factory. A factory whose Token was never found makes GetNonNullOrThrow
      // throw here, which aborts CreateAsync.
      foreach (ConnectorFactoryAddinTokenPair providerInformationInstance in (host._availableDataSourceProviders).Values)
      {
        // Log every loaded addin
        var provider = providerInformationInstance.Factory;
        // Logged value is the negation of `AppearInConnectToMenu`, in invariant format such as
        // "False".
        string visible = (!provider.Capabilities.AppearInConnectToMenu).ToString(CultureInfo.InvariantCulture);
        string connectorVersion;
        // InstallLocation is cast to string. When it names an existing file, the assembly version
        // read from that file is logged; otherwise the location text itself goes into the version
        // field.
        if (File.Exists((string)provider.InstallLocation))
          connectorVersion = AssemblyName.GetAssemblyName((string)provider.InstallLocation).Version.ToString();
        else
          connectorVersion = (string)provider.InstallLocation;
        // Version of the token's assembly, logged next to the version on disk so the two can be
        // compared.
        var loadedVersion = providerInformationInstance.Token.GetNonNullOrThrow(nameof(providerInformationInstance.Token)).AssemblyName.Version.ToString();
        AdpLogger?.LoadedConnector(providerInformationInstance.Token.Name, loadedVersion, connectorVersion, visible);
      }

      // Drives the user may create: every factory except the disk connector, and only those whose
      // capabilities ask to appear in the connect menu.
      IEnumerable<ConnectorFactoryAddinTokenPair> drivesToExpose = host._availableDataSourceProviders
              .Where(d => d.Key != new Guid(DiskDataSourceDefinitionId))
              .Where(d => d.Value.Factory.Capabilities.AppearInConnectToMenu)
              .Select(d => d.Value);

      // Without a notifier nothing is registered and user drives can only be created through
      // CreateUserDriveSilently.
      if (facilities.CreatableDriveNotifier is not null)
      {
        // Each registration carries a callback capturing this host and the factory, so a later
        // request from the notifier runs CreateUserDrive with the caller's window handle.
        foreach (var drive in drivesToExpose)
        {
          // Throws for a factory without an online or workspace token, since the token name is
          // part of the registration.
          var token = drive.Token.GetNonNullOrThrow(nameof(drive.Token));
          // Icon and bitmap are disposed at the end of each loop iteration, after AddDrive has
          // returned.
          using var icon = drive.Factory.DefaultIcon.Content.ToSmallestIcon();
          using var bitmap = icon!.ToBitmap();
          facilities.CreatableDriveNotifier.AddDrive(drive.Factory.DisplayName, token.Name, drive.Token.AssemblyName.Version.ToString(), bitmap, (windowHandle) => host.CreateUserDrive(windowHandle, drive.Factory));
        }
      }

      // Runs after instances are loaded so each provider's process is recorded, including the link
      // from workspace to primary.
      host.WriteAllCoreProviderAddInProcessIdentities();
      return host;
    }

    /// <summary>
    /// Removes the saved configuration of the provider and its workspace first, then shuts both
    /// down and dismounts the drive.
    /// </summary>
    public async Task DeleteDriveAsync(ICoreProvider provider)
    {
      DeleteConfigurationData(provider);
      await ShutdownProviderAsync(provider).ConfigureAwait(false);
    }

    /// <summary> Shuts down the provider and its workspace provider, if any, and removes them
    /// from the DataSourceHost instance.
    /// </summary>
    /// <param name="provider"></param>
    public async Task ShutdownProviderAsync(ICoreProvider provider)
    {
      // Shuts down and unregisters the primary first, then its workspace provider if one is
      // attached. The drive is dismounted last, using the primary's id and file system type.
      var ctx = new CoreExecutionContext(null);
      provider.Shutdown(ctx, sessionEnding: false);
      RemoveProvider(provider.Id);

      // Shutdown the workspace provider when removing an online provider
      if (provider.Workspace != null)
      {
        provider.Workspace.Shutdown(ctx, sessionEnding: false);
        RemoveProvider(provider.Workspace.Id);
      }

      await DriveMounter!.DismountDriveAsync(provider.Id, provider.VirtualFileSystemType).ConfigureAwait(false);
    }

    /// <summary>
    /// Informs the providers to gracefully shut down.
    /// </summary>
    public void ShutdownInformationProviderInstances(bool sessionEnding)
    {
      // The lock keeps a running fixed-drive refresh from using factories while they are being
      // shut down.
      lock (_driveSyncronization)
      {
        // Providers returns a snapshot list, so this loop does not enumerate the dictionary
        // cleared below.
        foreach (IDataSourceConnectorFactory providerInformationInstance in Providers)
        {
          providerInformationInstance.Shutdown();
        }
        // Set inside the lock, so once the lock is released any later fixed-drive pass sees the
        // shutdown.
        _shutdownInitiated = true;

        // When the session is not ending, each factory's Shutdown is invoked once more through the
        // dictionary, so factories receive two calls in that case.
        if (!sessionEnding)
        {
          foreach (var pair in _availableDataSourceProviders)
          {
            pair.Value.Factory.Shutdown();
          }
        }
        // After this, Providers is empty, FindToken cannot resolve any id, and a refresh has no
        // factories to enumerate.
        _availableDataSourceProviders.Clear();
      }
    }

    /// <summary>
    /// Only deletes configuration (workspace before primary); running providers and mounted drives
    /// are left as they are.
    /// </summary>
    public void DeleteConfigurationData(ICoreProvider provider)
    {
      if (provider.Workspace != null)
      {
        ConfigurationManager.Admin.DeleteDataSourceInstance(provider.Workspace.ConfigurationInstance);
      }

      ConfigurationManager.Admin.DeleteDataSourceInstance(provider.ConfigurationInstance);
    }

    /// <summary>
    /// Creates a drive without UI for the given connector definition. An unknown definition id is
    /// ignored silently, and IntPtr.Zero stands in for the window handle.
    /// </summary>
    public void CreateUserDriveSilently(Guid dataSourceDefinitionId, string driveName, string workspaceLocation, IEnumerable<KeyValuePair<string, string>>? properties)
    {
      // Here's where we finally create the provider instance.
      if (_availableDataSourceProviders.TryGetValue(dataSourceDefinitionId, out var informationInstance))
      {
        CreateUserDriveCommon(IntPtr.Zero, informationInstance.Factory, (executionContext) =>
        {
          // Null properties become an empty sequence, so the factory always receives a non-null
          // list.
          var props = properties?.ToArray() ?? Enumerable.Empty<KeyValuePair<string, string>>();
          return informationInstance.Factory.CreateUserDriveSilently(executionContext, driveName, new FolderPath(workspaceLocation), props);
        });
      }
    }

    /// <summary>
    /// Target of the notifier callback registered in CreateAsync; the factory shows its own UI
    /// against the given window handle.
    /// </summary>
    private void CreateUserDrive(IntPtr windowHandle, IDataSourceConnectorFactory providerInformationInstance)
    {
      CreateUserDriveCommon(windowHandle, providerInformationInstance, (executionContext) => providerInformationInstance.CreateUserDrive(executionContext));
    }

    /// <summary>
    /// Shared path for interactive and silent creation. A fresh context with a new Guid is built,
    /// the factory delegate is run while a tray message is shown, and the result is handed to
    /// DriveCreator as a user drive. Connector failures and duplicates end in user-visible messages
    /// instead of exceptions.
    /// </summary>
    private void CreateUserDriveCommon(IntPtr windowHandle, IDataSourceConnectorFactory factory, Func<IExecutionContext, IDrive?> action)
    {
      var executionContext = new CoreExecutionContext(windowHandle, Guid.NewGuid(), new CoreExecutionContext.ExternalApplicationInfo(), null);

      IDrive drive;
      try
      {
        using (TrayTooltipWindowDisposableMessage? messageWindowText = TrayNotifier.ShowMessage(string.Format(CultureInfo.CurrentCulture, Common.Utilities.Resource.Resources.CollectingDriveNameInformation, factory.DisplayName)))
        {
          drive = action(executionContext)!;
        }
      }
      catch (AddInException<IDataSourceConnectorFactory> ex)
      {
        // Connector failures are posted to the user and logged through ProcessException, and
        // nothing is created.
        ProcessException(ex);
        return;
      }

      // A null or empty display name is taken to mean no drive was chosen, so the method returns
      // without any message.
      if (string.IsNullOrEmpty(drive.DisplayName))
        return;

      // A DriveCreator is bound to this host and the factory that produced the drive.
      var driveCreator = new DriveCreator(this, factory, _facilities);

      try
      {
        using (TrayTooltipWindowDisposableMessage? messageWindowText = TrayNotifier.ShowMessage(string.Format(CultureInfo.CurrentCulture, Resources.DataSourceHost_ConnectingTo, drive.DisplayName)))
        {
          // User drives carry the drive's own UserId, unlike fixed drives which pass null.
          DriveCreator.DriveCreationStatus status = driveCreator.CreateDrive(executionContext, drive.UserId, drive, DriveType.User);
        }
      }
      catch (DuplicateDriveException duplicateDrive)
      {
        // A name clash is shown as a warning balloon and also logged as an error.
        TrayNotifier.ShowBalloon(string.Format(CultureInfo.CurrentCulture, Resources.ConfigurationManager_DriveAlreadyExists, drive.DisplayName), TrayNotifier.PostType.Warning);
        _logger?.LogError(duplicateDrive, "Unable to create drive. A drive with a name of {DriveName} already exists.", drive.DisplayName);
      }
      catch (DuplicateWorkspaceException workspaceException)
      {
        // A workspace clash is posted as an error; a missing workspace location is logged as an
        // empty string.
        PostError(workspaceException, "Unable to create drive {DriveName}. A drive with a workspace of {Workspace} already exists.", drive.DisplayName, drive.WorkspaceLocation?.Value ?? "");
      }
    }
    #region Temporary disk provider

    /// <summary>
    /// Compares only the configuration instance name; see TempDiskProviderInstanceName for the
    /// case-insensitive rule.
    /// </summary>
    public static bool IsTemporaryDiskProvider(ICoreProvider provider)
    {
      return provider.ConfigurationInstance.Name.Equals(TempDiskProviderInstanceName, StringComparison.OrdinalIgnoreCase);
    }
    #endregion

    /// <summary>
    /// Builds a hidden disk provider rooted at `root` in a new add-in process under a new random
    /// id. It reuses the external mappings of the instance whose id equals `primaryIdToMirror`. The
    /// caller owns and must dispose the returned provider; it is not added to
    /// `_dataSourceProviderInstances`.
    /// </summary>
    public ICoreProvider CreateTemporaryDiskProvider(CoreExecutionContext context, string root,
        Guid primaryIdToMirror, RelativePath finalDestinationRelativePath)
    {
      // Each temporary provider gets its own add-in process, separate from the shared
      // `_diskProcess`.
      var process = AddInUtils.CreateAddInProcessWithRetryStart().AddInProcess;
      (var provider, var token) = ProviderFromId(DiskDataSourceDefinitionId, process);

      Guid providerId = Guid.NewGuid();
      // The shared temporary provider `_diskTempLocationProvider` is passed along as the helper
      // location provider, the same way as for regular instances.
      var providerInfo = new ProviderAddInInformation(provider, _diskTempLocationProvider, providerId, "Autodesk.DataSourceType.Temp", process, token);

      // `root` is used both as root item id and as workspace location, and Visible is false so the
      // provider is not listed as a drive.
      var instanceAdmin = new DataSourceInstanceAdmin
      {
        InstanceName = TempDiskProviderInstanceName,
        Id = providerId.ToString("D", CultureInfo.InvariantCulture),
        Visible = false,
        DataSourceDefinitionId = DiskDataSourceDefinitionId,
        RootItem = new DataSourceInstanceAdminRootItem
        {
          Id = root
        },
        WorkspaceLocation = root
      };

      // Ids are compared as Guid values, so case and brace formatting do not matter; an instance
      // whose Id is not a Guid makes the constructor throw FormatException.
      IDataSourceInstance? primaryInstance = ConfigurationManager.Admin.AllDataSourceInstances.FirstOrDefault(d =>
              new Guid(d.Id).Equals(primaryIdToMirror));

      // The external mappings of the primary instance are reused for the temporary disk provider
      var externalMappings = new List<IMapping>();
      // When no matching primary exists, only the catch-all mapping below is used.
      if (primaryInstance is not null)
      {
        externalMappings.AddRange(primaryInstance.ExternalMappings);
      }
      // Appended after any copied mappings, so source "*" maps everything else to "Related data"
      // plus the platform separator, for example "Related data\" on Windows.
      externalMappings.Add(new Mapping()
      {
        Source = "*",
        RelativePath = "Related data" + Path.DirectorySeparatorChar
      });

      // Each mapping is converted into an admin mapping with the same Source and RelativePath; the
      // anonymous pair is only an intermediate step.
      instanceAdmin.ExternalMappings = externalMappings.Select(externalMapping => new
      {
        externalMapping,
        mapping = new DataSourceInstanceAdminMapping
        {
          Source = externalMapping.Source,
          RelativePath = externalMapping.RelativePath
        }
      }).Select(a => a.mapping).ToArray();

      var workspaceFile = new DataSourceInstance(instanceAdmin, null, null);
      // Created with the host and current bridges like any other CoreProvider, but kept only by
      // the caller.
      var provider2 = new CoreProvider(context, providerInfo, workspaceFile, this, _facilities, _bridges);
      try
      {
        // Without a matching primary the root length override is skipped.
        if (primaryInstance is not null)
        {
          string workspaceLocation = primaryInstance.WorkspaceLocation;
          ((ICoreProvider)provider2).WorkspaceOverrideRootPathLength(context, workspaceLocation.Length);
        }
        return provider2;
      }
      catch
      {
        // Disposed only when the override throws, so a half-built provider does not stay alive;
        // the original exception is rethrown.
        provider2.Dispose();
        throw;
      }
    }

    /// <summary>
    /// Returns the pipeline directory first, then any configured alternate paths; a null pipeline
    /// directory throws.
    /// </summary>
    private string[] GetAlternateAddInSearchPaths()
    {
      var pathCollection = new List<string>();

      //Always include the pipeline in the search path.
      string pipelineFolder = ConfigurationManager.Admin.PipelineDirectory.GetNonNullOrThrow(nameof(ConfigurationManager.Admin.PipelineDirectory));
      pathCollection.Add(pipelineFolder);

      IEnumerable<string>? alternatePaths = ConfigurationSettings.AlternateAddInPaths;
      if (alternatePaths is not null)
      {
        pathCollection.AddRange(alternatePaths);
      }

      return pathCollection.ToArray();
    }

    /// <summary>
    /// Loads the available data source connector factories through the connector loader
    /// and creates a dictionary keyed by the unique id of each factory.
    /// </summary>
    private async Task<Dictionary<Guid, ConnectorFactoryAddinTokenPair>> LoadAvailableProvidersAsync()
    {
      SingleSignOnEnvironment ssoEnvironment = ConfigurationSettings.SingleSignOnEnvironment;

      // An empty product version passes null; a non-empty one that is not a valid version string
      // makes `new Version` throw. Bitness is "64" or "86" according to the current process.
      var info = new HostInformation(
              !string.IsNullOrEmpty(_facilities.HostApplication.VersionInfo.ProductVersion) ? new Version(_facilities.HostApplication.VersionInfo.ProductVersion) : null,
              Environment.Is64BitProcess ? "64" : "86",
              _facilities.HostApplication.Ring, ssoEnvironment);

      // Environment variables in the workspace path are expanded first, so "%LOCALAPPDATA%\x"
      // becomes a real folder path.
      string workspacePath = Environment.ExpandEnvironmentVariables(_facilities.WorkspaceManager.WorkspacePath);
      return (await _connectorLoader.LoadFactoryInstancesAsync(new FolderPath(workspacePath), info).ConfigureAwait(false))
              .ToDictionary(f => f.UniqueId, f => new ConnectorFactoryAddinTokenPair(f));
    }

    /// <summary>
    /// Activates a token inside an existing add-in process at host security level; ProviderFromId
    /// turns a null result into an AddInLoadException.
    /// </summary>
    private static T ActivateToken<T>(AddInToken token, AddInProcess process)
    {
      return token.Activate<T>(process, AddInSecurityLevel.Host);
    }

    /// <summary>
    /// Automatic refresh -- no drives will be removed.
    /// </summary>
    public Task RefreshFixedDrivesAsync() => RefreshFixedDrivesAsync(false);

    /// <summary>
    /// Manual refresh -- this call will both add and remove drives.
    /// </summary>
    public async Task RefreshFixedDrivesAsync(bool manualRefresh)
    {
      //Shared information between the multiple threads
      var drivesCreatedByFactory = new ConcurrentDictionary<Guid, List<string>>();
      // Per-factory results from the parallel workers, keyed by factory UniqueId, later read by
      // DismountRemovedDrivesAsync.
      var factorySupportsFixedDrivesAndSSO = new ConcurrentDictionary<Guid, bool>();
      var factoryHadErrorsComputingDrives = new ConcurrentDictionary<Guid, bool>();
      // Names of drives newly created in this pass, shown in the summary balloon.
      var factoryCreatedFixedDrive = new ConcurrentBag<string>();
      bool changesMade = false;
      // Single sign-on state is read once, so creation and removal in this pass both use the same
      // answer.
      bool isLoggedInToSSO = _facilities.InteractiveHandler.IsAuthenticated();

      // The lock is held by the calling thread for the whole parallel pass; the workers do not
      // lock individually.
      lock (_driveSyncronization)
      {
        // Line up the work
        Parallel.ForEach(_availableDataSourceProviders.Select(p => p.Value.Factory), provider =>
        {
          //Create drives for our factory
          (bool successfullyEnumerated, bool creationMade, Guid providerId, bool supportsSSO, List<string> drivesCreated) = CreateFixedDrivesIfSupported(provider, isLoggedInToSSO);

          //Save out our data
          if (creationMade)
          {
            // Workers only ever set this flag to true, so any worker that created a drive marks
            // the pass as changed.
            changesMade = true;
            foreach (string driveName in drivesCreated)
              factoryCreatedFixedDrive.Add(driveName);
          }
          // Every factory gets entries, including ones that returned early; an enumeration failure
          // is recorded as an error so its drives are not removed below.
          factorySupportsFixedDrivesAndSSO[providerId] = supportsSSO;
          drivesCreatedByFactory[providerId] = drivesCreated;
          factoryHadErrorsComputingDrives[providerId] = !successfullyEnumerated;
        });
      }

      // Stays null when removal is skipped; the summary code checks for that.
      IEnumerable<string>? removedDrives = null;
      // Only do this if we were able to log in to SSO, don't remove drives that would just fail and pop up errors to the user
      if (isLoggedInToSSO && !_shutdownInitiated)
      {
        // Removal runs only after every factory has reported, because it needs the complete list
        // of drive names per factory.
        removedDrives = await DismountRemovedDrivesAsync(factorySupportsFixedDrivesAndSSO, factoryHadErrorsComputingDrives, drivesCreatedByFactory).ConfigureAwait(false);

        if (removedDrives.Any())
          changesMade = true;
      }

      if (changesMade)
      {
        // Remounts or refreshes all drives once for the whole pass instead of once per drive.
        DriveMounter.RefreshAllDrives();

        // Summary lines: with two drives added and none removed, the message is the "added"
        // heading followed by the two names, one per line.
        var message = new StringBuilder();
        if (factoryCreatedFixedDrive.Any())
        {
          message.AppendLine(Resources.DrivesAdded);
          foreach (var driveName in factoryCreatedFixedDrive)
            message.AppendLine(driveName);
        }

        if (removedDrives != null && removedDrives.Any())
        {
          message.AppendLine(Resources.DrivesRemoved);
          foreach (var driveName in removedDrives)
            message.AppendLine(driveName);
        }

        // Changes are both shown in a balloon and logged.
        TrayNotifier.ShowBalloon(message.ToString(), TrayNotifier.PostType.Information);
        _logger?.LogInformation(message.ToString());
      }
      else if (manualRefresh)
      {
        TrayNotifier.ShowBalloon(Resources.NoDriveChanges, TrayNotifier.PostType.Information);
        _logger?.LogInformation("RefreshFixedDrives: No drives were added or removed");
      }

      // Only primary providers are reported; workspace providers (WorkspaceFor set) are left out.
      IEnumerable<KeyValuePair<Guid, ICoreProvider>> dataSourceProviderInstances =
          _dataSourceProviderInstances.Where(dsi => dsi.Value.WorkspaceFor == null);

      var driveInfos = new List<AdpDriveInformation>();
      foreach (ICoreProvider p in dataSourceProviderInstances.Select(p => p.Value))
      {
        AdpLogger?.ConnectionType(p.AddInName, p.Name);
        driveInfos.Add(new AdpDriveInformation(p.Name, p.DataSourceType, p.AddInVersion, p.Capabilities.UsesSingleSignOn));
      }
      AdpLogger?.RefreshDrivesResult(driveInfos);
    }

    /// <summary>
    /// Remove any drives that used to exist but that no longer exist.
    /// </summary>
    /// <param name="factorySupportsFixedDrivesAndSSO">Dictionary indicating which factories support fixed drives and SSO</param>
    /// <param name="factoryHadErrorsComputingDrives">Dictionary indicating if a factory had errors computing drives</param>
    /// <param name="drivesCreatedByFactory">Dictionary indexed by factory unique id that gives the name of the fixed drives it created</param>
    internal async Task<IEnumerable<string>> DismountRemovedDrivesAsync(IDictionary<Guid, bool> factorySupportsFixedDrivesAndSSO, IDictionary<Guid, bool> factoryHadErrorsComputingDrives, IDictionary<Guid, List<string>> drivesCreatedByFactory)
    {
      // Hides, dismounts and shuts down fixed-drive instances that their factory no longer
      // returns, and returns the names removed.
      var removedDrives = new List<string>();

      // Iterates a snapshot because matching entries are removed from the dictionary inside the
      // loop.
      foreach (ICoreProvider dsi in _dataSourceProviderInstances.Values.ToArray())
      {
        // Hidden instances and workspace providers are never removed here.
        if (!dsi.Visible || dsi.WorkspaceFor != null)
          continue;

        // The instance's definition id selects the factory results; a non-Guid id throws
        // FormatException.
        Guid factory = new(dsi.ConfigurationInstance.DataSourceDefinitionId);

        //If the factory supports fixed drives and SSO, was successful in enumerating drives, and the created drive no longer exists, then remove it
        if (factorySupportsFixedDrivesAndSSO.TryGetValue(factory, out bool hadFixedDriveSSO) && hadFixedDriveSSO &&
            factoryHadErrorsComputingDrives.TryGetValue(factory, out bool hadErrorsComputingDrives) && !hadErrorsComputingDrives &&
            drivesCreatedByFactory.TryGetValue(factory, out List<string>? driveNames) &&
            !driveNames.Contains(dsi.Name, StringComparer.OrdinalIgnoreCase))
        {
          // Marked invisible and saved, so CreateInstance skips this instance on the next load
          // instead of deleting its configuration.
          dsi.ConfigurationInstance.Visible = false;
          dsi.ConfigurationInstance.SaveInstance();
          await DriveMounter!.DismountDriveAsync(dsi.Id, dsi.VirtualFileSystemType).ConfigureAwait(false);

          // The primary is shut down and unregistered first, then its workspace provider.
          dsi.Shutdown(new CoreExecutionContext(), false);
          _dataSourceProviderInstances.TryRemove(dsi.Id, out _);

          if (dsi.Workspace is not null)
          {
            dsi.Workspace.Shutdown(new CoreExecutionContext(), false);
            _dataSourceProviderInstances.TryRemove(dsi.Workspace.Id, out _);
          }

          // Collected for the refresh summary balloon.
          removedDrives.Add(dsi.Name);
        }
      }
      return removedDrives;
    }

    /// <summary>
    /// Create fixed drives if supported.
    /// </summary>
    /// <param name="factory">The factory under consideration</param>
    /// <param name="isLoggedInToSSO">Whether we are logged-in to SSO.  SSO is a pre-requisite to support fixed drives.</param>
    internal (bool successfullyEnumerated, bool changesMade, Guid providerId, bool supportsSsoAndFixedDrives, List<string> driveNames)
        CreateFixedDrivesIfSupported(IDataSourceConnectorFactory factory, bool isLoggedInToSSO)
    {
      // Defaults returned by the early exits; only a factory exception reports an unsuccessful
      // enumeration.
      bool successfullyEnumerated = false, changesMade = false;
      Guid providerId = Guid.Empty;
      bool supportsSSOAndFixedDrives = false;
      List<string> driveNames = new();

      // After shutdown, no factory calls are made and the result carries Guid.Empty as the id.
      if (_shutdownInitiated)
        return (true, changesMade, providerId, supportsSSOAndFixedDrives, driveNames);

      //We can always retrieve the factory ID, even if it doesn't support any of the additional functionality
      providerId = factory.UniqueId;
      // Computed before the checks below, so the flag is reported even when the method exits
      // early.
      supportsSSOAndFixedDrives = factory.Capabilities.SupportsFixedDrives && factory.Capabilities.UsesSingleSignOn;
      // Factories without fixed drives report success with an empty list; since the flag above is
      // false for them, nothing of theirs is ever removed.
      if (!factory.Capabilities.SupportsFixedDrives)
        return (true, changesMade, providerId, supportsSSOAndFixedDrives, driveNames);

      //If this is an SSO type data source and we are not signed in... then shortcut and return now
      //without logging anything.  Don't log because SignIn is optional in this app, the
      //user might just be using file system mounts and therefore someone not signed in.
      //We don't want to log an error when we don't need the drive at all.
      if (factory.Capabilities.UsesSingleSignOn && !isLoggedInToSSO)
        return (true, changesMade, providerId, supportsSSOAndFixedDrives, driveNames);

      //If the factory supports fixed drives and we are authenticated, compute the fixed drives
      IDrive[]? drives;
      try
      {
        // The context carries feature-flag instructions for the factory.
        var executionContext = new CoreExecutionContext(FeatureFlagUtils.CreateAdditionalInstructions(FeatureFlags));
        // A null result from the factory is treated the same as an empty list.
        drives = factory.GetFixedDrives(executionContext)?.ToArray();
      }
      catch (AddInException<IDataSourceConnectorFactory> adpFactoryException)
      {
        // Authentication failures are also sent through LogForTest with the connector type before
        // the general error handling.
        if (adpFactoryException.IsAuthenticationError)
        {
          LogForTest("DataSourceHost_FactoryHadAuthenticationErrorDuringGetFixedDrives_DataSourceType", factory.ConnectorType);
        }
        ProcessException(adpFactoryException);
        // Reporting failure makes DismountRemovedDrivesAsync keep every drive of this factory.
        return (false, changesMade, providerId, supportsSSOAndFixedDrives, driveNames);
      }

      //Create fixed drives for all drives that were returned
      if (drives is object && drives?.Length > 0)
      {
        // One context and one DriveCreator serve every drive in the batch.
        CoreExecutionContext executionContext = new(null);
        DriveCreator driveCreator = new(this, factory, _facilities);

        foreach (IDrive drive in drives)
        {
          //Nothing appears if the drive is hidden
          if (drive.Hidden)
          {
            continue;
          }

          // Fixed drives pass a null user id. Each visible name is recorded whatever the status,
          // so drives that already exist stay listed and are not removed.
          DriveCreator.DriveCreationStatus status = driveCreator.CreateDrive(executionContext, null, drive, DriveType.Fixed);
          driveNames.Add(drive.DisplayName);

          // Only a newly created drive counts as a change; other statuses still keep the name
          // listed.
          if (status == DriveCreator.DriveCreationStatus.DriveCreated)
            changesMade = true;
        }
      }

      return (true, changesMade, providerId, supportsSSOAndFixedDrives, driveNames);
    }

    #region ExceptionHandling

    /// <summary>
    /// Process an unexpected exception from the data source connector plugin.  Called from within DataSourceHost.
    /// This must ALWAYS log an error and display a message to the user.
    /// </summary>
    private static void ProcessException(Exception ex, [CallerMemberName] string callerMemberName = "")
    {
      // The caller's member name is added by CallerMemberName, giving one template per call site.
      PostError(ex, UnexpectedExceptionPrefix + callerMemberName);
    }

    private static void PostError(Exception ex, string messageTemplate, params object[]? propertyValues)
    {
      // Posts with no context arguments; the null-forgiving operator passes a possibly null
      // argument array through.
      MessageProcessor.PostError(null, null, ex, messageTemplate, propertyValues!);
    }

    /// <summary>
    /// Execute the provided action, produce an error if it fails, and return a default value
    /// </summary>
    /// <param name="func">The action to execute</param> 
    /// <param name="callerMemberName">The calling member, used in the error message.</param>
    /// <returns>Either the results of <paramref name="func"/> or the default <typeparamref name="TResult"/>.</returns>
    internal static TResult? CatchAndPostError<TResult>(Func<TResult> func, [CallerMemberName] string callerMemberName = "")
    {
      // Uses the same prefix plus caller-name template as ProcessException.
      return MessageProcessor.CatchAndPostError(func, null, null, UnexpectedExceptionPrefix + callerMemberName);
    }
    #endregion

    #region CatchingException


    private void LogForTest(string key, string value)
    {
      // Forwards a single key/value pair to the interactive handler's test log.
      IInteractive interactive = _facilities.InteractiveHandler;
      var keyPair = new KeyValuePair<string, string>(key, value);
      interactive.LogForTest(new[] { keyPair });
    }
    #endregion

    #region Touch points for Maf



    /// <summary>
    /// Finds all addins of a given type.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns>A list of tokens for all addins of the given type.</returns>
    private async Task<IList<AddInToken>> FindAddinsAsync<T>()
    {
      // Discovery runs on the thread pool via Task.Run; the type's short name, such as
      // "IOnlineDriveDataSource", labels the log lines.
      Type tokenType = typeof(T);
      string typeName = tokenType.Name;
      IList<AddInToken> tokens = await Task.Run(() => FindTokens(tokenType, typeName)).ConfigureAwait(false);
      _logger?.Log(LogType.VERBOSE, "Found {NumTokens} " + typeName + " tokens", tokens.Count);
      return tokens;
    }

    private async Task ObtainOfflineInstanceTokensAsync()
    {
      // Offline tokens are matched differently from the other kinds, so they use their own attach
      // method.
      var tokens = await FindAddinsAsync<IOfflineDriveDataSource>().ConfigureAwait(false);
      AddOfflineTokensToAvailableDataSourceProviders(tokens);
    }

    /// <summary>
    /// Assigns each offline token to every factory whose AssociatedOfflineUniqueId equals the
    /// token's qualification id, so several factories may share one token. A later token with the
    /// same id replaces an earlier one, and tokens whose qualification data cannot be read are
    /// logged and skipped.
    /// </summary>
    private void AddOfflineTokensToAvailableDataSourceProviders(IEnumerable<AddInToken> tokens)
    {
      foreach (AddInToken t in tokens)
      {
        try
        {
          var qualReader = new QualificationDataReader(t);
          foreach (var kvp in _availableDataSourceProviders.Where(kvp => kvp.Value.Factory.AssociatedOfflineUniqueId.Equals(qualReader.UniqueId)))
            kvp.Value.OfflineToken = t;
        }
        catch (AddInLoadException ex)
        {
          _logger?.LogError(ex, "Error processing IOfflineDriveDataSource addin token: {DataSource}", t.Name);
        }
      }

      // Factories left without an offline token are only warned about here; GetOrCreateInstance
      // throws for them when connectivity is offline.
      foreach (var notFoundFactory in _availableDataSourceProviders.Where(kvp => kvp.Value.OfflineToken is null).Select(pair => pair.Value.Factory))
      {
        _logger?.LogWarning("Provider '{ProviderName}' is missing an associated offline token for {FactoryId}", notFoundFactory.DisplayName, notFoundFactory.UniqueId);
      }
    }

    private async Task ObtainWorkspaceInstanceTokensAsync()
    {
      // Workspace tokens go into the same Token slot as online tokens, after them.
      IList<AddInToken> tokens = await FindAddinsAsync<IWorkspaceDataSource>().ConfigureAwait(false);
      AddTokensToAvailableDataSourceProviders(tokens, nameof(IWorkspaceDataSource));
    }

    private async Task ObtainOnlineInstanceTokensAsync()
    {
      IList<AddInToken> tokens = await FindAddinsAsync<IOnlineDriveDataSource>().ConfigureAwait(false);
      AddTokensToAvailableDataSourceProviders(tokens, nameof(IOnlineDriveDataSource));
    }

    private IList<AddInToken> FindTokens(Type tokenType, string typeName)
    {
      // Setting this environment variable skips add-in discovery; LoadInstancesAsync checks the
      // same variable.
      if (Environment.GetEnvironmentVariable("DesktopConnector.DisableMaf") is not null)
      {
        _logger?.LogWarning("Skipping detecting MAF addins due to environment variable...");
        return new List<AddInToken>();
      }

      string[] alternatePaths = GetAlternateAddInSearchPaths();
      // The placeholder only feeds the log line; FindAddIns below still receives the real
      // directory value.
      string pipelineDir = ConfigurationManager.Admin.PipelineDirectory ?? $"<Unexpected null {nameof(ConfigurationManager.Admin.PipelineDirectory)}>";
      using (_logger?.CreatePerformanceLog(LogType.Debug, null, new[]
      {
        KeyValuePairUtils.CreateStringPair("PipelineFolder", pipelineDir),
        KeyValuePairUtils.CreateStringPair("AlternateLocations", string.Join(", ", alternatePaths))
      }, "Searching for " + typeName + " add -ins"))
      {
        // Searches the pipeline directory plus the alternate add-in paths, then copies the results
        // into a List.
        Collection<AddInToken> c = AddInStore.FindAddIns(tokenType, ConfigurationManager.Admin.PipelineDirectory, alternatePaths);
        var tokens = new List<AddInToken>(c.Count);
        tokens.AddRange(c);
        return tokens;
      }
    }

    /// <summary>
    /// Attaches each token to the factory whose id the qualification data names; the reader is
    /// given the known factory ids. Tokens raising AddInLoadException are logged with the token
    /// kind and skipped.
    /// </summary>
    private void AddTokensToAvailableDataSourceProviders(IEnumerable<AddInToken> tokens, string typeName)
    {
      foreach (AddInToken t in tokens)
      {
        try
        {
          var qualReader = new QualificationDataReader(t, _availableDataSourceProviders.Keys);
          _availableDataSourceProviders[qualReader.UniqueId].Token = t;
        }
        catch (AddInLoadException ex)
        {
          _logger?.LogError(ex, "Error processing " + typeName + " addin token: {DataSource}", t.Name);
        }
      }
    }

    /// <summary>
    /// Activates the disk connector in `diskProcess` as the shared temporary provider. Its working
    /// folder is the process-based temp directory plus a new Guid in "D" format, and that folder is
    /// passed for all three directory arguments. The provider is initialized with current culture,
    /// connectivity, offline time and single sign-on settings, and its process identity is
    /// recorded.
    /// </summary>
    private void CreateTempProvider(CoreExecutionContext context, AddInProcess diskProcess)
    {
      (var provider, var token) = ProviderFromId(DiskDataSourceDefinitionId, diskProcess);
      _diskTempLocationProvider = provider;
      Guid providerGuid = Guid.NewGuid();
      _diskTempLocationProviderWorkingDirectory = Path.Combine(ConfigurationSettings.GetProcessBasedTemporaryWorkingDirectory(), providerGuid.ToString("D", CultureInfo.InvariantCulture));
      // Core services point at the same temporary folder and are marked as being for a data source
      // instance type.
      var coreServices = new CoreServices(_diskTempLocationProviderWorkingDirectory, isForDsInstanceType: true);
      string culture = CultureUtilities.GetSupportedCultureForCurrentLanguage().IetfLanguageTag;
      var connectivityState = _facilities.ConnectivityManager.ConnectivityState.ToHostViewsConnectivityState();
      var offLineItemsTime = _facilities.ConnectivityManager.OfflineItemsAccessibleTime;
      var singleSignOnEnvironment = ConfigurationSettings.SingleSignOnEnvironment;

      var providerInfo = new ProviderInitializationInformation
              (_diskTempLocationProviderWorkingDirectory, _diskTempLocationProviderWorkingDirectory, _diskTempLocationProviderWorkingDirectory, providerGuid,
              "Temporary Provider", coreServices, null, null, null, null, default, culture, connectivityState, offLineItemsTime, (Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.SingleSignOnEnvironment)singleSignOnEnvironment);

      _diskTempLocationProvider.Initialize(context.ToHostViewsContext(), providerInfo);

      WriteAddInProcessIdentity(diskProcess.ProcessId, DATA_SOURCE_CONNECTOR_TYPE_NAME, token.Name, providerInfo.DataSourceInstanceName, Array.Empty<string>());
    }

    /// <summary>
    /// Deletes the temporary provider's folder recursively; does nothing if CreateTempProvider
    /// never ran, and ignores any deletion error.
    /// </summary>
    private void CleanupTempProviderDirectory()
    {
      if (_diskTempLocationProviderWorkingDirectory == null)
      {
        return;
      }
      try
      {
        if (System.IO.Directory.Exists(_diskTempLocationProviderWorkingDirectory))
        {
          System.IO.Directory.Delete(_diskTempLocationProviderWorkingDirectory, recursive: true);
        }
      }
      catch
      {
      }
    }

    /// <summary>
    /// Loads all data source instances from the data source instance configuration
    /// and creates a provider and a workspace provider for each instance that should be loaded.
    /// </summary>
    /// <param name="context"></param>
    private async Task<ConcurrentDictionary<Guid, ICoreProvider>> LoadInstancesAsync(CoreExecutionContext context, ConnectivityState connectivityState)
    {
      if (Environment.GetEnvironmentVariable("DesktopConnector.DisableMaf") is not null)
      {
        _logger?.LogWarning("Skipping detecting MAF addins due to environment variable...");
        return new ConcurrentDictionary<Guid, ICoreProvider>();
      }

      bool hasDiskDefinition = _availableDataSourceProviders.ContainsKey(new Guid(DiskDataSourceDefinitionId));
      if (!hasDiskDefinition)
      {
        _logger?.LogError("Missing required Disk DataSourceProvider when trying to LoadInstancesAsync. Number of providers found: {providersFound}, including disk? {diskProviderFound}."
            , _availableDataSourceProviders.Count, hasDiskDefinition);
        return new ConcurrentDictionary<Guid, ICoreProvider>();
      }

      using IPerformanceLog? log = _logger?.CreatePerformanceLog(LogType.VERBOSE);

      var dataSourceProviderInstances = new ConcurrentDictionary<Guid, ICoreProvider>();

      AddInProcess processToUse;
      try
      {
        if (_diskProcess is not null)
        {
          _logger?.LogError("Existing Disk AddInProcess found at the start of LoadInstancesAsync. Forcing Shutdown before creating a new one.");
          // A leftover disk process is shut down before a replacement is started.
          _diskProcess.Shutdown();
        }

        processToUse = AddInUtils.CreateAddInProcessWithRetryStart().AddInProcess;
      }
      catch (Melvitia.AddIns.Host.Maf.AddInException ex)
      {
        // If the temporary disk provider fails to load, nothing will load
        _logger?.LogError(ex, "Add-in process failed to start for disk temp provider. Disk provider will not be loaded.");
        return new ConcurrentDictionary<Guid, ICoreProvider>();
      }

      // The field is set only after the process has started, so a failed start leaves no stale
      // reference.
      _diskProcess = processToUse;
      CreateTempProvider(context, processToUse);

      IEnumerable<IDataSourceInstance> dataSourceInstances = ConfigurationManager.Admin.AllDataSourceInstances;

      // Validate that:
      // 1 - Instance locations are not empty (except for the disk provider)
      // 2 - No two workspaces share location (hash)
      // 3 - No workspace locations are overlapping
      ValidateInstances(dataSourceInstances, _logger);

      foreach (IDataSourceInstance configPrimaryInstance in
               // now grab the primary instances and load them into the dictionary
               dataSourceInstances)
      {
        if (configPrimaryInstance.Load)
        {
          //Create the non-workspace instance
          IDataSourceInstance configDiskInstance = ConfigurationManager.Admin.CreateStaticDataSourceInstance(new Guid(DiskDataSourceDefinitionId),
                  configPrimaryInstance.Name + "-workspace",
                  configPrimaryInstance.WorkspaceLocation,
                  configPrimaryInstance.WorkspaceLocation,
                  configPrimaryInstance.UserId, false, null, null, null,
                  null, null, configPrimaryInstance.ExternalMappings, configPrimaryInstance.ProviderMappings, false, true, true);

          await CreateInstance(context, configPrimaryInstance, configDiskInstance, dataSourceProviderInstances, connectivityState).ConfigureAwait(false);
        }
      }

      // All drives are refreshed once after every instance has been registered.
      DriveMounter!.RefreshAllDrives();
      return dataSourceProviderInstances;
    }

    /// <summary>
    /// TryAdd keeps an existing provider when the same id is already present.
    /// </summary>
    internal void AddProviders(IDictionary<Guid, ICoreProvider> providersByGuid)
    {
      foreach (KeyValuePair<Guid, ICoreProvider> dssWithGuid in providersByGuid)
      {
        _dataSourceProviderInstances.TryAdd(dssWithGuid.Key, dssWithGuid.Value);
      }
    }

    /// <summary>
    /// Unregisters an instance and drops every cached permanent-id entry that points at it. The id
    /// list is materialized first because removing entries while enumerating the dictionary would
    /// throw. A factory entry with the same id is also removed.
    /// </summary>
    internal void RemoveProvider(Guid providerId)
    {
      _dataSourceProviderInstances.TryRemove(providerId, out _);
      foreach (string permanentId in _providersByPermanentId.Where(kvp => kvp.Value.Id == providerId).Select(kvp => kvp.Key).ToList())
      {
        _providersByPermanentId.Remove(permanentId);
      }
      if (_availableDataSourceProviders.ContainsKey(providerId))
      {
        _availableDataSourceProviders.Remove(providerId);
      }
    }

    /// <summary>
    /// Uses the caller's connectivity state, so an offline start activates the offline token.
    /// </summary>
    internal ICoreProvider? GetOrCreatePrimaryInstance(CoreExecutionContext context,
                                                      IDataSourceInstance configInstance,
                                                      ConcurrentDictionary<Guid, ICoreProvider> dataSourceProviderInstances,
                                                      ConnectivityState connectivityState)
    {
      return GetOrCreateInstance(context, configInstance, dataSourceProviderInstances, connectivityState, out _);
    }

    internal ICoreProvider? GetOrCreatePrimaryInstance(CoreExecutionContext context,
                                                       IDataSourceInstance configInstance,
                                                       ConcurrentDictionary<Guid, ICoreProvider> dataSourceProviderInstances,
                                                       ConnectivityState connectivityState,
                                                       out bool reusedExistingInstance)
    {
      return GetOrCreateInstance(context, configInstance, dataSourceProviderInstances, connectivityState, out reusedExistingInstance);
    }

    /// <summary>
    /// Workspace providers are always created as online, so they always use Token and never
    /// OfflineToken.
    /// </summary>
    internal ICoreProvider? GetOrCreateWorkspaceInstance(CoreExecutionContext context,
                                                        IDataSourceInstance configInstance,
                                                        ConcurrentDictionary<Guid, ICoreProvider> dataSourceProviderInstances)
    {
      return GetOrCreateInstance(context, configInstance, dataSourceProviderInstances, ConnectivityState.Online, out _);
    }

    internal ICoreProvider? GetOrCreateWorkspaceInstance(CoreExecutionContext context,
                                                        IDataSourceInstance configInstance,
                                                        ConcurrentDictionary<Guid, ICoreProvider> dataSourceProviderInstances,
                                                        out bool reusedExistingInstance)
    {
      return GetOrCreateInstance(context, configInstance, dataSourceProviderInstances, ConnectivityState.Online, out reusedExistingInstance);
    }

    /// <summary>
    /// Returns the existing provider when the host already has one for this instance id, adding it
    /// to the caller's map, stamping LastGetOrCreateInstance and setting the reuse flag. Otherwise
    /// it finds the factory, picks the token for the connectivity state, and creates a CoreProvider
    /// in a new add-in process. A missing factory yields null, while any failure after that is
    /// logged, the partial provider disposed and the exception rethrown.
    /// </summary>
    private ICoreProvider? GetOrCreateInstance(CoreExecutionContext context,
                                               IDataSourceInstance configInstance,
                                               ConcurrentDictionary<Guid, ICoreProvider> dataSourceProviderInstances,
                                               ConnectivityState connectivityState,
                                               out bool reusedExistingInstance)
    {
      reusedExistingInstance = false;

      Guid instanceGuid = new(configInstance.Id);
      if (_dataSourceProviderInstances.ContainsKey(instanceGuid))
      {
        var provider = _dataSourceProviderInstances[instanceGuid];
        dataSourceProviderInstances.TryAdd(instanceGuid, provider);
        provider.LastGetOrCreateInstance = DateTime.UtcNow;
        reusedExistingInstance = true;
        return provider;
      }

      using IPerformanceLog? log = _logger?.CreatePerformanceLog(LogType.VERBOSE, null, null, "Create Datasource Instance {DriveName}", configInstance.Name);

      IDataSourceInstance instance = configInstance; // Needs to be explicitly captured for the linq expression below
      Guid dsiId = new(configInstance.Id);
      // Factory keys are formatted as "D" strings and compared case-insensitively with the
      // configured definition id.
      ConnectorFactoryAddinTokenPair? joiningProvider = _availableDataSourceProviders.FirstOrDefault(p =>
              p.Key.ToString("D", CultureInfo.InvariantCulture).Equals(instance.DataSourceDefinitionId, StringComparison.OrdinalIgnoreCase)).Value;

      if (joiningProvider is null)
      {
        // A missing connector is shown only as a debug balloon and logged; the instance is
        // skipped, not failed.
        TrayNotifier.ShowBalloonDebug(string.Format(CultureInfo.CurrentCulture, Resources.WarningUnableToFindConnector, instance.Name, instance.DataSourceDefinitionId), TrayNotifier.PostType.Warning);
        _logger?.Log(LogType.Error, "Unable to load the Data Source Connector for drive '{DriveName}'.  Reason:  ID {DatasourceDefinitionId} was not found.", instance.Name, instance.DataSourceDefinitionId);
        return null;
      }

      // Offline mode selects the offline token; every other state uses the online or workspace
      // token.
      var providerToken = connectivityState == ConnectivityState.Offline ? joiningProvider.OfflineToken : joiningProvider.Token;

      CoreProvider? result = null;
      try
      {
        if (providerToken is null)
        {
          string message = string.Format(CultureInfo.CurrentCulture, Resources.WarningUnableToFindProviderToken, configInstance.Id, configInstance.Name);
          TrayNotifier.ShowBalloonDebug(message, TrayNotifier.PostType.Error);
          _logger?.LogError("Unable to find token with id: {TokenId} and name: {DriveName}.  This usually means that a provider dll is missing or the token id is incorrect.", configInstance.Id, configInstance.Name);
          // Thrown inside the try block, so it also passes through the catch that logs and
          // rethrows.
          throw new InvalidOperationException(message);
        }

        // Each instance gets its own add-in process.
        AddInProcess processToUse = AddInUtils.CreateAddInProcessWithRetryStart().AddInProcess;

        IDriveDataSource? provider = ProviderFromConfiguration(providerToken, processToUse);

        if (provider is null)
          return null;

        // Offline providers are told how long offline items stay accessible and where the
        // workspace is.
        if (connectivityState == ConnectivityState.Offline && provider is IOfflineDriveDataSource offlineProvider)
          offlineProvider.InitializeOfflineMode(_facilities.ConnectivityManager.OfflineItemsAccessibleTime, configInstance.WorkspaceLocation);

        var info = new ProviderAddInInformation(provider, _diskTempLocationProvider, dsiId, joiningProvider.Factory.ConnectorType, processToUse, providerToken);
        result = new CoreProvider(context, info, configInstance, this, _facilities, _bridges);

        // GetOrAdd keeps an entry another caller added first, but this method still returns the
        // provider it just built.
        dataSourceProviderInstances.GetOrAdd(dsiId, result);
        // The process identity is written as soon as the provider exists, before any workspace is
        // attached.
        WriteAddInProcessIdentity(result, DATA_SOURCE_CONNECTOR_TYPE_NAME, result.AddInName, result.Name, Array.Empty<string>());
        return result;
      }
      catch (Exception ex)
      {
        string tokenName = providerToken?.Name ?? "<Unexpected Null Token>";
        _logger?.LogError(ex, "Error Creating ICoreProvider from IDataSourceInstance: {DataSource}", tokenName);
        result?.Dispose();
        throw;
      }
    }

    private async Task CreateInstance(CoreExecutionContext context, IDataSourceInstance configPrimaryInstance,
        IDataSourceInstance configDiskInstance, ConcurrentDictionary<Guid, ICoreProvider> dataSourceProviderInstances, ConnectivityState connectivityState)
    {
      // Instances hidden by DismountRemovedDrivesAsync are skipped here, so removed fixed drives
      // stay unloaded.
      if (!configPrimaryInstance.Visible)
        return;

      // A null result means the connector could not be found, and that instance is skipped without
      // a workspace.
      ICoreProvider? provider = GetOrCreatePrimaryInstance(context, configPrimaryInstance, dataSourceProviderInstances, connectivityState);

      if (provider != null)
      {
        //Should not be possible to fail to create a workspace instance, as only (some) primary instances (not disk instances) can fail to load
        ICoreProvider? diskInstance = GetOrCreateWorkspaceInstance(context, configDiskInstance, dataSourceProviderInstances);

        // Throws if the workspace provider could not be created.
        diskInstance.GetNonNullOrThrow(nameof(diskInstance));

        // The workspace root item id becomes the disk mapping. Mounting is deferred;
        // LoadInstancesAsync refreshes all drives afterwards.
        await ConnectInstanceToWorkspaceAsync(context, provider, diskInstance, configDiskInstance.RootItem.Id, null, null, mountImmediately: false)
                .ConfigureAwait(false);
      }
    }

    private IDriveDataSource ProviderFromId(AddInToken token, AddInProcess processToUse)
    {
      using IPerformanceLog? perfLog = _logger?.CreatePerformanceLog(LogType.Debug, null, null, "Activating Token: {TokenName}", token.Name);

      // Activation happens inside the given process at host security level.
      IDriveDataSource? provider = ActivateToken<IDriveDataSource>(token, processToUse);

      // A null activation result becomes an AddInLoadException naming the add-in's full name.
      provider = provider ?? throw new AddInLoadException(token, string.Format(CultureInfo.CurrentCulture, Resources.UnableToLoadProviderError, token.AddInFullName));

      return provider;
    }

    private (IDriveDataSource addIn, AddInToken token) ProviderFromId(string id, AddInProcess processToUse)
    {
      //We have the before knowledge of the token and do not normally need to search for it, but that's not always the case in unit tests.
      AddInToken token = FindToken(id);
      return (ProviderFromId(token, processToUse), token);
    }

    private AddInToken FindToken(string id)
    {
      // Keys are formatted as "D" and compared case-insensitively, so upper-case or lower-case ids
      // both match.
      AddInToken? foundToken = _availableDataSourceProviders.
        Where((availableProvider) => availableProvider.Key.ToString("D", CultureInfo.InvariantCulture).Equals(id, StringComparison.OrdinalIgnoreCase)).
        Select((availableProvider) => availableProvider.Value.Token).FirstOrDefault();

      if (foundToken is not null)
        return foundToken;

      // For the error text, every factory must have a token; if one does not, GetNonNullOrThrow
      // throws first and the list of names is never built.
      IEnumerable<string> foundTokenNames = _availableDataSourceProviders.Values.Select(pi => pi.Token.GetNonNullOrThrow(nameof(pi.Token))).Select(t => t.Name);
      string tokenNames = string.Join(", ", foundTokenNames);
      throw new InvalidOperationException("Unable to find token with id: " + id + ".  Available token names: " + tokenNames);
    }

    private IDriveDataSource? ProviderFromConfiguration(string dataSourceDefinitionId, AddInProcess processToUse)
    {
      // Used by RepairMainProvider to activate a fresh connector from the configured definition
      // id.
      return ProviderFromId(dataSourceDefinitionId, processToUse).addIn;
    }

    /// <summary>
    /// It should never happen that we find nothing for an actual token...
    /// </summary>
    /// <param name="token"></param>
    /// <param name="processToUse"></param>
    /// <returns></returns>
    private IDriveDataSource? ProviderFromConfiguration(AddInToken token, AddInProcess processToUse)
    {
      // Never returns null in practice, since ProviderFromId throws instead.
      return ProviderFromId(token, processToUse);
    }

    private async Task<List<IBridgeWrapper>> LoadBridgesAsync(ExecutionContext executionContext)
    {
      // The loader reads configuration through this host and starts a process for each bridge.
      var loader = new HostBridgeLoader(this, _logger);
      return await loader.LoadBridgesAsync(executionContext).ConfigureAwait(false);
    }

    /// <summary>
    /// Takes a primary instance and workspace instance and creates the pre-mapping.
    /// </summary>
    /// <param name="provider"></param>
    /// <param name="workspace"></param>
    /// <param name="workspaceLocations"></param>
    /// <param name="providersUsedAsWorkspaces"></param>
    /// <param name="diskMapping"></param>
    internal async Task ConnectInstanceToWorkspaceAsync(CoreExecutionContext executionContext, ICoreProvider provider,
        ICoreProvider workspace, string diskMapping, ICollection<ICoreProvider>? providersUsedAsWorkspaces, ICollection<string>? workspaceLocations, bool mountImmediately)
    {
      // Links the primary and workspace providers to each other and records any optional tracking
      // data. It then creates the junction and writes the workspace's identity, and finally mounts
      // the drive. The links are set before the identity is written so the record can include the
      // primary's process id.
      Check.IsNotNull(provider, nameof(provider));
      Check.IsNotNull(workspace, nameof(workspace));
      // Either collection may be null; null ones are skipped.
      workspaceLocations?.Add(diskMapping);
      provider.Workspace = workspace;
      workspace.WorkspaceFor = provider;
      providersUsedAsWorkspaces?.Add(workspace);
      CreateNonNamespaceJunctionPoint(executionContext, diskMapping, workspace);
      WriteCoreProviderAddInProcessIdentity(workspace);

      // Environment variables are expanded before the path is used as the mount folder.
      string workspaceLocation = Environment.ExpandEnvironmentVariables(provider.ConfigurationInstance.WorkspaceLocation);

      // The drive is registered under the primary's name, id, icon file and file system type.
      await DriveMounter!.MountDriveAsync(provider.Name, new FolderPath(workspaceLocation), new FilePath(provider.Icon.File.FullPath), provider.Id, provider.DataSourceType, provider.Name, mountImmediately, provider.VirtualFileSystemType).ConfigureAwait(false);
    }

    /// <summary>
    /// Throws InvalidOperationException (after logging) for the first instance that breaks a rule.
    /// An empty workspace location is allowed only for the disk definition. Locations are compared
    /// only against locations already registered by instances of a different definition, rejecting
    /// equal paths ignoring case and paths nested either way. For example, C:\Data and C:\Data\Sub
    /// from two different connectors fail as overlapping.
    /// </summary>
    internal static void ValidateInstances(IEnumerable<IDataSourceInstance> dataSourceProviderInstances, ILogger? logger)
    {
      if (dataSourceProviderInstances is null)
      {
        throw new ArgumentNullException(nameof(dataSourceProviderInstances));
      }

      var locationMap = new Dictionary<string, IDataSourceInstance>(StringComparer.OrdinalIgnoreCase);

      foreach (IDataSourceInstance instance in dataSourceProviderInstances)
      {
        // The local function logs with the instance name and then throws.
        void ThrowException(IDataSourceInstance d, string message)
        {
          logger?.Log(LogType.Error, "Error creating Data Source instance for {DataSource}: {Message}", d.Name, message);
          throw new InvalidOperationException(message);
        }

        string workspaceLocation = instance.WorkspaceLocation;
        if (string.IsNullOrEmpty(workspaceLocation))
        {
          // Workspace is the disk processor
          if (!instance.DataSourceDefinitionId.Equals(DiskDataSourceDefinitionId, StringComparison.OrdinalIgnoreCase))
          {
            string message = string.Format(CultureInfo.InvariantCulture, Resources.ConfigurationErrorWorkspaceRequired, instance.Name);
            ThrowException(instance, message);
          }
          // Instances without a location are never registered, so they cannot clash with anything.
          continue;
        }

        // This lazy query is evaluated twice, once for each check below.
        IEnumerable<string> foundWorkspaces = locationMap
            .Where(locationToInstance => locationToInstance.Value.DataSourceDefinitionId != instance.DataSourceDefinitionId)
            .Select(locationToInstance => locationToInstance.Key);

        if (foundWorkspaces.Contains(workspaceLocation, StringComparer.OrdinalIgnoreCase))
        {
          // Another instance is already using this workspace location
          string message = string.Format(CultureInfo.InvariantCulture, Resources.ConfigurationErrorWorkspaceAlreadyInUse, instance.Name);
          ThrowException(instance, message);
        }

        if (foundWorkspaces.Any(location => IsDescendentOf(location, workspaceLocation) || IsDescendentOf(workspaceLocation, location)))
        {
          string message = string.Format(CultureInfo.InvariantCulture, Resources.ConfigurationErrorOverlappingDiskLocation, instance.Name, instance.Name);
          ThrowException(instance, message);
        }

        // A later instance with the same location replaces the earlier map entry.
        locationMap[workspaceLocation] = instance;
      }
    }

    public IEnumerable<IDataSourceConnectorFactory> Providers
    {
      get
      {
        // Copied into a list, so callers keep a stable snapshot while the dictionary changes.
        var tempList = _availableDataSourceProviders.Select(provider => provider.Value.Factory).ToList();
        return new ReadOnlyCollection<IDataSourceConnectorFactory>(tempList);
      }
    }
    #endregion

    #region Misc

    #region CreateNonNamespaceJunctionPoint

    /// <summary>
    /// Creates the junction point on the non namespace disk data source
    /// </summary>
    /// <param name="workspacePath">The folder where the workspace data source exists</param>
    /// <param name="workspaceProvider">The provider of the workspace data source that the junction point points to</param>
    private static void CreateNonNamespaceJunctionPoint(CoreExecutionContext executionContext, string workspacePath, ICoreProvider workspaceProvider)
    {
      // Environment variables in the workspace path are expanded before the junction is created.
      string blah = Environment.ExpandEnvironmentVariables(workspacePath);
      string junctionPath = SymbolicLinkManager.CreateJunctionPoint(workspaceProvider.Name, blah, Logger);

      // Only workspace data sources learn the junction path; for any other provider the mismatch
      // is logged as an error and the junction is left in place.
      if (workspaceProvider.IsWorkspaceDataSource())
      {
        workspaceProvider.WorkspaceSetJunctionPoint(executionContext, junctionPath);
      }
      else
      {
        Logger?.Log(LogType.Error, new[] { "ShellNamespace", "DataSourceHost" }, null, "Tried to call SetJunctionPoint on a non-IWorkspaceDataSouce {ProviderName}", workspaceProvider.Name);
      }

    }
    #endregion

    /// <summary>
    /// Live view of the concurrent map's values; entries may change while a caller enumerates.
    /// </summary>
    public IEnumerable<ICoreProvider> ProviderInstances => _dataSourceProviderInstances.Values;

    /// <summary>
    /// Looks up by instance id only; factory ids are not considered.
    /// </summary>
    public bool ProviderExists(Guid id)
    {
      return _dataSourceProviderInstances.ContainsKey(id);
    }

    /// <summary>
    /// Cache of permanent id to provider, filled lazily by ProviderByPermanentId and pruned by
    /// RemoveProvider; keys ignore case.
    /// </summary>
    private readonly Dictionary<string, ICoreProvider> _providersByPermanentId = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// A cache hit returns at once. Otherwise each instance's permanent id is computed through a
    /// provider call. Non-matching ones are cached, and the first match is returned without being
    /// cached, so a miss leaves every instance cached and returns null.
    /// </summary>
    public ICoreProvider? ProviderByPermanentId(string permanentId)
    {
      //Look in our cache
      if (_providersByPermanentId.TryGetValue(permanentId, out var provider))
      {
        //Looks like we know about this one.  Yay for caching
        return provider;
      }

      //Enumerate all of the providers, calculating the permId as we go, and adding them to the cache
      foreach (ICoreProvider dataSourceProviderInstance in _dataSourceProviderInstances.Values)
      {
        // Each computation calls into the provider with a fresh context.
        string dataSourceInstancePermId = dataSourceProviderInstance.GetProviderPermanentId(new CoreExecutionContext());
        if (permanentId.Equals(dataSourceInstancePermId, StringComparison.OrdinalIgnoreCase))
        {
          return dataSourceProviderInstance;
        }

        _providersByPermanentId[dataSourceInstancePermId] = dataSourceProviderInstance;
      }

      return null;
    }

    public ICoreProvider ProviderById(Guid id)
    {
      ICoreProvider? r = ProviderByIdOrNull(id);

      // Unknown ids raise an ArgumentException whose message shows the id in "D" format.
      return r ?? throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.UnableToFindTheInstanceError, id.ToString("D", CultureInfo.InvariantCulture)));
    }

    public ICoreProvider? ProviderByIdOrNull(Guid id)
    {
      // Returns null when the id is not registered.
      _dataSourceProviderInstances.TryGetValue(id, out ICoreProvider? r);
      return r;
    }

    public ICoreProvider ProviderByName(string name)
    {
      // Throws InvalidOperationException when no provider has the name; the comparison ignores
      // case.
      return _dataSourceProviderInstances.Select(kvp => kvp.Value).First(dsp => dsp.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Grabs the provider instance, given a bare path
    /// </summary>
    /// <param name="fullPathToWorkspaceItem"></param>
    /// <returns>Null if no match found.</returns>
    public ICoreProvider? ProviderByFullPathToWorkspaceItem(string fullPathToWorkspaceItem)
    {
      // Returns only the provider part of the lookup below.
      return ProviderAndRelativePathByFullPathToWorkspaceItem(fullPathToWorkspaceItem)?.Item1;
    }

    /// <summary>
    /// Grabs the provider instance, given a bare path
    /// </summary>
    /// <param name="fullPathToWorkspaceItem"></param>
    /// <returns></returns>
    public Tuple<ICoreProvider, RelativePath>? ProviderAndRelativePathByFullPathToWorkspaceItem(string fullPathToWorkspaceItem)
    {
      foreach (ICoreProvider p in _dataSourceProviderInstances.Where(i => i.Value.Workspace is not null).Select(i => i.Value))
      {
        string workspace = p.Workspace!.Root.Id;
        if (IsDescendentOf(fullPathToWorkspaceItem, workspace) || workspace.Equals(fullPathToWorkspaceItem, StringComparison.OrdinalIgnoreCase))
        {
          string relativePathToWorkspaceItem = fullPathToWorkspaceItem.Remove(0, workspace.Length);
          return new Tuple<ICoreProvider, RelativePath>(p, new RelativePath(relativePathToWorkspaceItem));
        }
      }
      return null;
    }

    private static bool IsDescendentOf(string candidateFileOrFolder, string parentFolder)
    {
      // Thin wrapper used by ValidateInstances and the path lookup so both share the same ancestry
      // test.
      return Autodesk.Common.IO.Directory.IsDescendentOf(candidateFileOrFolder, parentFolder, false);
    }

    /// <summary>
    /// Executes the action, swallowing any exception and logging a warning instead.
    /// </summary>
    /// <param name="action">The action to execute.</param>
    /// <param name="warningMessage">The warning to log when the action throws.</param>
    public static void CatchAllExceptionsAndLogWarning(Action action, string warningMessage)
    {
      try
      {
        action();
      }
      // We want to catch everything in this Method
      catch (Exception exception)
      {
        if (warningMessage != null)
        {
          Logger?.Log(LogType.Warning, Common.Utilities.Tags.DataSourceHost, null, warningMessage);
        }
        Logger?.Log(LogType.Warning, Common.Utilities.Tags.DataSourceHost, null, exception, exception.Message);
      }
    }

    /// <summary>
    /// Shuts everything down in order: factories first, then each provider (dismount, shutdown,
    /// dispose), then bridges. The temporary provider and disk process are stopped only outside
    /// session end, and the temp folder is deleted in both cases.
    /// </summary>
    public async Task ShutdownAsync(CoreExecutionContext ctx, bool sessionEnding = false)
    {
      ShutdownInformationProviderInstances(sessionEnding);

      foreach (ICoreProvider provider in ProviderInstances)
      {
        // The line is written only when both this host's logger and the context's logger exist.
        MergeLoggers(ctx.Logger)?.LogInformation("Shutting down provider {ProviderName}", provider.Name);

        await DriveMounter!
            .DismountDriveAsync(provider.Id, provider.VirtualFileSystemType, sessionEnding)
            .ConfigureAwait(false);

        provider.Shutdown(ctx, sessionEnding);

        // Only concrete CoreProvider instances are disposed.
        if (provider is CoreProvider coreProvider)
        {
          coreProvider.Dispose();
        }
      }
      // The map is cleared after the loop, so ProviderInstances stays intact during enumeration.
      _dataSourceProviderInstances.Clear();

      foreach (IBridgeWrapper bridge in Bridges)
      {
        bridge.Shutdown(sessionEnding);
      }

      _bridges.GetNonNullOrThrow(nameof(_bridges)).Clear();

      if (!sessionEnding)
      {
        try
        {
          // Remoting errors from an already-dead process are ignored.
          _diskTempLocationProvider?.Shutdown(ctx.ToHostViewsContext());
        }
        catch (RemotingException) { }
      }
      CleanupTempProviderDirectory();
      if (!sessionEnding)
      {
        // The disk process is left running when the session is ending, as is the temporary
        // provider.
        _diskProcess?.Shutdown();
      }
    }

    /// <summary>
    /// Returns null unless both loggers exist, so a missing logger suppresses the message instead
    /// of falling back to one side.
    /// </summary>
    private ILogger? MergeLoggers(ILogger? otherLogger)
    {
      if (_logger is null || otherLogger is null)
      {
        return null;
      }
      return _logger.MergeLoggers(otherLogger);
    }
    #endregion

    #region Repair

    /// <summary>
    /// Restarts a crashed connector: it shuts down the old process, starts a new one and activates
    /// the configured connector in it. The new data source is handed to `coreProviderRepair` along
    /// with core services for the provider. The provider is then reinitialized and its identity
    /// rewritten. The lock on the provider together with the process id captured beforehand makes
    /// concurrent repairs of the same provider run only once.
    /// </summary>
    public void RepairMainProvider(CoreExecutionContext executionContext, CoreProvider providerToBeRepaired, ICoreProviderRepair coreProviderRepair)
    {
      // Try to detect if this provider already be repaired before we do processing
      // This would happen in a multi-threaded scenario when multiple requests failed.
      int processIdBeforeRepair = providerToBeRepaired.Process.ProcessId;

      if (providerToBeRepaired.IsShuttingDown)
      {
        // If the provider is already shut down, we don't want to repair it
        // This would happen in when the shell is being shut down.
        return;
      }

      lock (providerToBeRepaired)
      {
        // Pick up an important optimization: We have acquired the lock at this point.  Now, see if a different thread already did the repair.  If they have, we don't need to,
        // so just return
        if (processIdBeforeRepair != providerToBeRepaired.Process.ProcessId)
        {
          return;
        }
        // Shutdown old process
        DataSourceHost.CatchAllExceptionsAndLogWarning(() => providerToBeRepaired.Process.Shutdown(), "Error attempting to shutdown bridge process before repair.  This is an attempt to clean things up before we replace the malfunctioning addin process and is not completely unexpected.");

        // Recreate process and data source
        AddInProcess addinProcess = AddInUtils.CreateAddInProcessWithRetryStart().AddInProcess;
        // The connector is activated from the definition id stored in the provider's
        // configuration.
        IDriveDataSource dataSource = ProviderFromConfiguration(providerToBeRepaired.ConfigurationInstance.DataSourceDefinitionId, addinProcess)!;
        var coreServices = new CoreServices(providerToBeRepaired);

        coreProviderRepair.Repair(dataSource, addinProcess, coreServices);

        // Reinitialize the property bags
        var coreInitializer = new CoreProvider.CoreInitializer(providerToBeRepaired);
        // Runs after the repair so the property bags are rebuilt on the new data source.
        coreInitializer.Initialize(executionContext);

        // Write out process identity
        WriteAddInProcessIdentity(providerToBeRepaired, DATA_SOURCE_CONNECTOR_TYPE_NAME, providerToBeRepaired.AddInName, providerToBeRepaired.Name, Array.Empty<string>());

        AdpLogger?.ConnectorCrash(providerToBeRepaired.AddInName, providerToBeRepaired.Name);
      }
    }

    /// <summary>
    /// Restarts a crashed bridge using the same process-id check as RepairMainProvider. The loader
    /// starts the replacement process, and the wrapper is updated with the new bridge and process
    /// before the identity is rewritten.
    /// </summary>
    public void RepairBridge(CoreExecutionContext executionContext, BridgeWrapper bridgeWrapper)
    {
      // Try to detect if this provider already be repaired before we do processing
      // This would happen in a multi-threaded scenario when multiple requests failed.
      int processIdBeforeRepair = bridgeWrapper.Process.ProcessId;

      lock (bridgeWrapper)
      {
        // Pick up an important optimization: We have acquired the lock at this point.  Now, see if a different thread already did the repair.  If they have, we don't need to,
        // so just return
        if (processIdBeforeRepair != bridgeWrapper.Process.ProcessId)
        {
          return;
        }
        // Shutdown old process
        DataSourceHost.CatchAllExceptionsAndLogWarning(() => bridgeWrapper.Process.Shutdown(), "Error attempting to shutdown process before repair.  This is an attempt to clean things up before we replace the malfunctioning addin process and is not completely unexpected.");

        var loader = new HostBridgeLoader(this, _logger);
        // The loader starts its own add-in process inside LoadBridge. That process is the one
        // stored on the wrapper, so the wrapper's Process and its Bridge refer to the same process.
        BridgeWrapper bridge = loader.LoadBridge(executionContext.ToHostViewsContext(), bridgeWrapper.Token!)!;
        bridgeWrapper.Bridge = bridge;
        bridgeWrapper.Process = bridge.Process;

        // Bridge identities are written with an empty instance name.
        WriteAddInProcessIdentity(bridgeWrapper.Process.ProcessId, DataSourceHost.DATA_SOURCE_BRIDGE_TYPE_NAME, bridgeWrapper.Token!.Name, "", Array.Empty<string>());
      }
    }
    #endregion



    #region AddInProcessLogging

    private static readonly AddInProcessIdentity _assmVersion = new($"Drive-{Assembly.GetExecutingAssembly().GetName().Version.ToString(4)}");

    internal static readonly string DATA_SOURCE_CONNECTOR_TYPE_NAME = "DataSourceConnector";
    internal static readonly string DATA_SOURCE_FACTORY_TYPE_NAME = "DataSourceFactory";
    internal static readonly string DATA_SOURCE_BRIDGE_TYPE_NAME = "DataSourceBridge";

    private static void ClearAllAddinProcessIdentities()
    {
      // Called first in CreateAsync so records from dead processes do not mix with new ones.
      _assmVersion.ClearAllOrphanedAddInProcessIdentities();
    }

    internal static void WriteAddInProcessIdentity(int addinProcessId, string dataSourceType, string dataSourceName, string dataSourceInstanceName, IList<string>? addLines = null)
    {
      _assmVersion.WriteAddInProcessIdentity(addinProcessId, dataSourceType, dataSourceName, dataSourceInstanceName, addLines);
    }

    internal static void WriteAddInProcessIdentity(ICoreProvider addin, string dataSourceType, string dataSourceName, string dataSourceInstanceName, IList<string>? addLines = null)
    {
      // The process id is read defensively; a crashed provider gives -1.
      int processId = GetProcessIdFromProvider(addin);

      _assmVersion.WriteAddInProcessIdentity(processId, dataSourceType, dataSourceName, dataSourceInstanceName, addLines);
    }

    /// <summary>
    /// Covers primaries and workspace providers alike.
    /// </summary>
    internal void WriteAllCoreProviderAddInProcessIdentities()
    {
      // Write the identities of all loaded providers every time the list of providers is loaded or refreshed
      foreach (KeyValuePair<Guid, ICoreProvider> provider in _dataSourceProviderInstances)
      {
        WriteCoreProviderAddInProcessIdentity(provider.Value);
      }
    }

    /// <summary>
    /// Writes out the Process AddInProcessIdentity in the pending state for the given provider
    /// </summary>
    /// 
    internal static void WriteCoreProviderAddInProcessIdentity(ICoreProvider coreProvider)
    {
      // Extra lines for the identity record. Only workspace providers whose primary has a positive
      // process id get "WorkspaceForProcId=<pid>", e.g. "WorkspaceForProcId=4120".
      List<string> info = new();
      if (coreProvider.WorkspaceFor is not null)
      {
        ICoreProvider? primaryProvider = coreProvider.WorkspaceFor;
        if (primaryProvider is not null)
        {
          int primaryProcessId = GetProcessIdFromProvider(primaryProvider);
          if (primaryProcessId > 0)
          {
            info.Add(string.Format(CultureInfo.CurrentCulture, "WorkspaceForProcId={0}", primaryProcessId));
          }
        }
      }

      // Written even when the id is -1, so the provider is still recorded.
      int processId = GetProcessIdFromProvider(coreProvider);
      _assmVersion.WriteAddInProcessIdentity(processId, DATA_SOURCE_CONNECTOR_TYPE_NAME, coreProvider.AddInName, coreProvider.Name, info);
    }

    /// <summary>
    /// Returns -1 when there is no provider or process, or when reading the id throws, so identity
    /// logging never interrupts the caller.
    /// </summary>
    internal static int GetProcessIdFromProvider(ICoreProvider? addin)
    {
      int processId = -1;
      if (addin?.Process is null)
      {
        return processId;
      }

      // When a connector crashes processId is really an index into null instead of 
      // the real ProcessID, so this call throws. We don't want to break execution
      // of the app within the logging function.
      try
      {
        processId = addin.Process.ProcessId;
      }
      catch { }

      return processId;
    }
    #endregion

    /// <summary>
    /// Loads and restarts bridge add-ins for a host, sharing the host's add-in utilities and
    /// configuration.
    /// </summary>
    internal class HostBridgeLoader
    {
      private readonly DataSourceHost _host;
      private readonly ILogger? _logger;

      public HostBridgeLoader(DataSourceHost host, ILogger? logger)
      {
        // A null host is rejected.
        _host = host ?? throw new ArgumentNullException(nameof(host));
        _logger = logger;
      }

      private IAddInUtils AddInUtils => _host.AddInUtils;

      /// <summary>
      /// Orders loaded bridges by the bridge configuration. A discovered bridge is used only when a
      /// configured entry matches its token name and version exactly. Each match is moved out of
      /// the discovered list, so it is used at most once. Configured entries with no match, and
      /// discovered bridges not in the configuration, are reported as errors and left out.
      /// </summary>
      public async Task<List<IBridgeWrapper>> LoadBridgesAsync(ExecutionContext executionContext)
      {
        using IPerformanceLog? perfLog = _logger?.CreatePerformanceLog(LogType.VERBOSE, null, null, "HostBridgeLoader: LoadBridgesAsync");

        // A null configuration is treated as an empty one, in which case every discovered bridge
        // is reported as unlisted.
        IEnumerable<DataSourceBridge> configBridges = _host.ConfigurationManager.DataSourceBridge.LoadDataSourceBridgeConfiguration()
            ?? Array.Empty<DataSourceBridge>();

        //Validate the bridge order from the configuration exists.
        List<BridgeWrapper> bridges = await LoadBridgesFromMaf(executionContext).ConfigureAwait(false);

        var loadedBridges = new List<IBridgeWrapper>();
        var newListWithVersions = new List<DataSourceBridge>(loadedBridges.Count);

        foreach (DataSourceBridge configBridge in configBridges)
        {
          BridgeWrapper? found = bridges.Where(b => (b.Token.Name == configBridge.BridgeName) && (b.Token.Version == configBridge.Version)).FirstOrDefault();
          if (found is null)
          {
            TrayNotifier.ShowBalloonDebug(string.Format(CultureInfo.CurrentCulture, "Unable to find bridge named {0}, version = {1}", configBridge.BridgeName, configBridge.Version), TrayNotifier.PostType.Warning);
            _logger?.LogError("Unable to find bridge named {BridgeName}, version = {BridgeVersion}", configBridge.BridgeName, configBridge.Version);
          }
          else
          {
            loadedBridges.Add(found);
            bridges.Remove(found);
            newListWithVersions.Add(new DataSourceBridge() { BridgeName = found.Token.Name, Version = found.Token.Version, Enabled = configBridge.Enabled });
          }
        }

        foreach (string bridgeName in bridges.Select(b => b.Token.Name))
        {
          TrayNotifier.ShowBalloonDebug(string.Format(CultureInfo.CurrentCulture, "Found bridge named {0}, but it was not listed in the bridge configuration file.  The bridge configuration file location is located in the app.config file for this application.", bridgeName), TrayNotifier.PostType.Warning);
          _logger?.LogError("Found bridge named {0}, but it was not listed in the bridge configuration file.  The bridge configuration file location is located in the app.config file for this application.", bridgeName);
        }

        return loadedBridges;
      }

      /// <summary>
      /// Starts a dedicated process and activates the bridge in it with full trust. A process start
      /// failure returns null. An activation failure is posted through CatchAndPostError and also
      /// yields null. On success the bridge is initialized with a new CoreLogger and its process
      /// identity is recorded.
      /// </summary>
      internal BridgeWrapper? LoadBridge(ExecutionContext executionContext, AddInToken bridgeToken)
      {
        AddInProcess process;
        try
        {
          IAddInProcess iProcess = AddInUtils.CreateAddInProcessWithRetryStart();
          process = iProcess.AddInProcess;
        }
        catch (Melvitia.AddIns.Host.Maf.AddInException ex)
        {
          // If a given bridge fails to load, we don't want to use it. We don't crash the application, or even stop loading other bridges.
          // (a bridge is supposed to be passive if it does not work, after all.)
          _logger?.LogError(ex, "Add-in process failed to start when loading bridge {BridgeName}. Bridge will not be loaded.", bridgeToken.Name);
          return null;
        }

        // Create it
        // We just need the right type of the bridge so that we can get the OEK data members.
        IDataSourceBridge? bridge = DataSourceHost.CatchAndPostError(() => bridgeToken.Activate<IDataSourceBridge>(process, AddInSecurityLevel.FullTrust))!;

        if (bridge is not null)
        {
          // The wrapper keeps the process and token so RepairBridge can compare process ids and
          // reload from the token.
          var result = new BridgeWrapper(bridge, _host) { Process = process, Token = bridgeToken };
          var dataSourceLoggingService = new CoreLogger();
          result.InitializeBridge(executionContext, dataSourceLoggingService);
          DataSourceHost.WriteAddInProcessIdentity(result.Process.ProcessId, DataSourceHost.DATA_SOURCE_BRIDGE_TYPE_NAME, bridgeToken.Name, string.Empty);
          return result;
        }
        return null;
      }

      private async Task LoadBridgeAsync(ExecutionContext executionContext, AddInToken bridgeToken, ConcurrentBag<BridgeWrapper> bridges)
      {
        // Each bridge loads on the thread pool so process start-up for several bridges overlaps.
        await Task.Run(() =>
        {
          BridgeWrapper? bridge = LoadBridge(executionContext, bridgeToken);

          if (bridge is not null)
          {
            // Only successful loads are collected; failures have already been logged.
            bridges.Add(bridge);
          }

        }).ConfigureAwait(false);
      }

      /// <summary>
      /// Searches only the pipeline directory, without the alternate paths used for connectors. All
      /// bridges load in parallel, and the bag's order is arbitrary, which is why LoadBridgesAsync
      /// reorders them by configuration.
      /// </summary>
      private async Task<List<BridgeWrapper>> LoadBridgesFromMaf(ExecutionContext executionContext)
      {
        Collection<AddInToken> bridgeTokens = AddInStore.FindAddIns(typeof(IDataSourceBridge), _host.ConfigurationManager.Admin.PipelineDirectory);
        var bridges = new ConcurrentBag<BridgeWrapper>();
        var tasks = new List<Task>();

        foreach (AddInToken bridgeToken in bridgeTokens)
        {
          Task task = LoadBridgeAsync(executionContext, bridgeToken, bridges);
          tasks.Add(task);
        }

        await Task.WhenAll(tasks).ConfigureAwait(false);
        return bridges.ToList();
      }
    }
  }
}
