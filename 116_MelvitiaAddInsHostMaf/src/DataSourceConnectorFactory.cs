/*
 * Presents a MAF add-in that implements the host-view IDriveDataSourceFactory as the host's
 * IDataSourceConnectorFactory. The constructor stores its dependencies and then calls Initialize,
 * which hands the add-in core services, proxy, workspace root, language, connectivity and host
 * information, then copies the identity the add-in reports into the public properties. Drive and
 * tray-menu calls convert host types to host views, invoke the add-in contract inside WrapMafCall
 * and wrap the results in host-side types. GenerateFinalException builds the AddInException
 * carrying this connector's name, id and error flags, OnMafInstanceRepaired repeats the
 * initialization, and Shutdown stops the add-in process once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Autodesk.Common.IO;
using Autodesk.Extensions;

using Melvitia.AddIns.Host.Maf.Currency;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.AddIns.Host.Maf {

    internal class DataSourceConnectorFactory : MafImplementationBase<Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IDriveDataSourceFactory>, Melvitia.Common.Contracts.Interfaces.IDataSourceConnectorFactory {

        #region Private fields
        private readonly Melvitia.Common.Contracts.Interfaces.ICoreServices _coreServices;
        private readonly FolderPath _defaultWorkspaceRoot;
        private readonly CultureInfo _language;
        private readonly Melvitia.Common.Contracts.Interfaces.IConnectivityManager _connectivityManager;
        private readonly IHostInformation _hostInformation;
        #endregion Private fields

        #region Constructors
        /// <summary>
        /// The fields must be assigned before Initialize runs, since it reads all five of them; the
        /// base receives a context logger, or null when logger is null.
        /// </summary>
        internal DataSourceConnectorFactory(Autodesk.Common.Logging.ILogger logger, Melvitia.Common.Contracts.Interfaces.ICoreServices coreServices, Melvitia.Common.Contracts.Interfaces.IConnectivityManager connectivityManager, IHostInformation hostInformation, FolderPath defaultWorkspaceRoot, CultureInfo language, MafInstance<Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IDriveDataSourceFactory> mafInstance) : base(mafInstance, logger?.CreateContextLogger(new[] { "DataSourceConnectorFactory" })) {
            Check.IsNotNull(coreServices, nameof(coreServices));
            Check.IsNotNull(defaultWorkspaceRoot, nameof(defaultWorkspaceRoot));
            Check.IsNotNull(language, nameof(language));
            Check.IsNotNull(connectivityManager, nameof(connectivityManager));
            Check.IsNotNull(hostInformation, nameof(hostInformation));

            _coreServices = coreServices;
            _defaultWorkspaceRoot = defaultWorkspaceRoot;
            _connectivityManager = connectivityManager;
            _language = language;
            _hostInformation = hostInformation;

            (IFactoryCapabilities capabilities, FilePath installLocation, Guid uniqueId, Guid associatedOfflineUniqueId, string connectorType, string displayName, IIcon defaultIcon) = Initialize();
            // ReInitialize repeats these seven assignments, so a new property has to be set in
            // both places.
            Capabilities = capabilities;
            InstallLocation = installLocation;
            UniqueId = uniqueId;
            AssociatedOfflineUniqueId = associatedOfflineUniqueId;
            ConnectorType = connectorType;
            DisplayName = displayName;
            DefaultIcon = defaultIcon;
        }
        #endregion Constructors

        #region IDataSourceConnectorFactory
        /// <summary>
        /// These are filled only from what the add-in returns from GetInformation, first in the
        /// constructor and again after a repair.
        /// </summary>
        public string DisplayName { get; private set; }
        public IIcon DefaultIcon { get; private set; }
        public string ConnectorType { get; private set; }
        public Guid UniqueId { get; private set; }
        public Guid AssociatedOfflineUniqueId { get; private set; }
        public FilePath InstallLocation { get; private set; }
        public IFactoryCapabilities Capabilities { get; private set; }

        public IDrive CreateUserDrive(IExecutionContext executionContext) {
            Check.IsNotNull(executionContext, nameof(executionContext));

            // The context is converted to its host view and the add-in's drive is wrapped in a
            // host Drive; the method name goes to WrapMafCall with the call.
            return WrapMafCall<Drive>(() => new Drive(MafInstance.Contract.CreateUserDrive(executionContext.ToHostViews())), nameof(CreateUserDrive));
        }

        public IDrive CreateUserDriveSilently(IExecutionContext executionContext, string driveName, FolderPath workspaceLocation, IEnumerable<KeyValuePair<string, string>> properties) {
            Check.IsNotNull(executionContext, nameof(executionContext));

            // The workspace location reaches the add-in as a string built through FileSystemPath,
            // and a null properties sequence is passed on as null rather than as an empty list.
            return WrapMafCall<Drive>(() => new Drive(MafInstance.Contract.CreateUserDriveSilently(executionContext.ToHostViews(), driveName, new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FolderPath((string)(FileSystemPath)workspaceLocation), properties == null ? null : properties.ToHostViewsNullableKeyValue())), nameof(CreateUserDriveSilently));
        }

        public void ExecuteCustomTrayMenu(IExecutionContext executionContext, string commandId) {
            Check.IsNotNull(executionContext, nameof(executionContext));

            WrapMafCall(() => {
                MafInstance.Contract.ExecuteCustomTrayMenu(executionContext.ToHostViews(), commandId);
            }, nameof(ExecuteCustomTrayMenu));
        }

        public IEnumerable<IMenuItem> GetCustomTrayMenus() {
            return WrapMafCall<IEnumerable<IMenuItem>>(() => {
                // A null result from the add-in becomes an empty sequence, and ToArray converts
                // every menu item inside the wrapped call instead of when a caller later
                // enumerates.
                return MafInstance.Contract.GetCustomTrayMenus()?.Select(m => new MenuItem(m)).ToArray() ?? Enumerable.Empty<IMenuItem>();
            }, nameof(GetCustomTrayMenus));
        }

        public IEnumerable<IDrive> GetFixedDrives(IExecutionContext executionContext) {
            Check.IsNotNull(executionContext, nameof(executionContext));

            return WrapMafCall<IEnumerable<IDrive>>(() => {
                // Same pattern as the tray menus: null becomes empty, and the drives are wrapped
                // eagerly inside WrapMafCall.
                return MafInstance.Contract.GetFixedDrives(executionContext.ToHostViews())?.Select(d => new Drive(d)).ToArray() ?? Enumerable.Empty<IDrive>();
            }, nameof(GetFixedDrives));
        }

        public void Shutdown() {
            // IsShutdown keeps the process from being stopped twice; it is set only after
            // Process.Shutdown returns, so a throwing shutdown leaves it false.
            if (!IsShutdown) {
                MafInstance.Process.Shutdown();
                IsShutdown = true;
            }
        }
        #endregion IDataSourceConnectorFactory

        #region Private methods
        private void ReInitialize() {
            (IFactoryCapabilities capabilities, FilePath installLocation, Guid uniqueId, Guid associatedOfflineUniqueId, string connectorType, string displayName, IIcon defaultIcon) = Initialize();
            Capabilities = capabilities;
            InstallLocation = installLocation;
            UniqueId = uniqueId;
            AssociatedOfflineUniqueId = associatedOfflineUniqueId;
            ConnectorType = connectorType;
            DisplayName = displayName;
            DefaultIcon = defaultIcon;
        }

        private (FactoryCapabilities capabilities, FilePath installLocation, Guid uniqueId, Guid associatedOfflineUniqueid, string connectorType, string displayName, ConnectorIcon defaultIcon) Initialize() {
            // Before GetInformation has run there is no reported id or type, so this first logger
            // is built with fixed values and is replaced below.
            var coreLogger = new CoreLogger<Melvitia.Common.Contracts.Interfaces.IDataSourceConnectorFactory>(this, _coreServices.Logger, Guid.Empty, "Unknown");
            var coreServices = new CoreServices<Melvitia.Common.Contracts.Interfaces.IDataSourceConnectorFactory>(this, _coreServices, coreLogger);
            // Proxy configuration and connectivity are read at this moment, so the add-in gets
            // those current at initialization or repair; the language goes as its IETF tag and the
            // workspace root as a string.
            MafInstance.Contract.InitializeInstance(coreServices, Melvitia.Common.Utilities.Net.ProxyWrapper.ProxyConfiguration.ToHostViews(), new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FolderPath((string)(FileSystemPath)_defaultWorkspaceRoot), _language.IetfLanguageTag, _connectivityManager.QueryConnectivity().ToHostViews(), _hostInformation.ToHostViews());

            var info = MafInstance.Contract.GetInformation();
            // The coreServices object already handed to InitializeInstance gets a logger built
            // from the reported UniqueId and DataSourceType, so later log calls through it carry
            // the add-in's identity.
            var realCoreLogger = new CoreLogger<Melvitia.Common.Contracts.Interfaces.IDataSourceConnectorFactory>(this, _coreServices.Logger, info.UniqueId, info.DataSourceType);
            coreServices.Logger = realCoreLogger;

            var capabilities = new FactoryCapabilities(info.Capabilities);
            var installLocation = new FilePath(info.ConnectorLocation);
            // The icon is checked before ConnectorIcon wraps it; the other reported values are
            // taken as returned.
            Check.IsNotNull(info.DefaultIcon, nameof(info.DefaultIcon));

            // The caller deconstructs these concrete types into the interface-typed properties,
            // and DataSourceType becomes ConnectorType.
            return (capabilities,
                    installLocation,
                    info.UniqueId,
                    info.AssociatedOfflineUniqueId,
                    info.DataSourceType,
                    info.DisplayName,
                    new ConnectorIcon(info.DefaultIcon));
        }

        protected override System.Exception GenerateFinalException(Exception ex) {
            // Both flags are read from the exception through base-class helpers, and the result is
            // built with this connector's DisplayName and UniqueId and with ex passed along.
            var errorFlag = IsAuthenticationErrorDataFlagSet(ex);
            var userCancelledFlag = IsUserCancelledDataFlagSet(ex);
            return new Melvitia.Common.Contracts.Currency.AddInException<Melvitia.Common.Contracts.Interfaces.IDataSourceConnectorFactory>(this, DisplayName, UniqueId, errorFlag, userCancelledFlag, ex);
        }

        protected override void OnMafInstanceRepaired() {
            // Rerunning Initialize also creates fresh CoreLogger and CoreServices objects for the
            // repaired instance.
            ReInitialize();
        }
        #endregion Private methods

    }

}
