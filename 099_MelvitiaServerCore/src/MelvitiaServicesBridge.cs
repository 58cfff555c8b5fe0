/*
 * Adapts an IMelvitiaServices instance to the bridge interfaces, and Initialize must run before it
 * does real work. Initialize stores the services, subscribes to their connectivity changes and
 * raises Online at once if the services are already online. Before that, IsOnline reports false,
 * the project lookup returns null and the legacy data source list is empty, so callers can query
 * it early without throwing. Connectivity events from the services are forwarded unchanged. Legacy
 * data sources are filtered, then wrapped, before being returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Server.Core.Service;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
using ExecutionContext = Melvitia.Server.Core.Service.DesktopConnectorService.vtip.ExecutionContext;

namespace Melvitia.Server.Core
{
    public sealed class MelvitiaServicesBridge : IMelvitiaServicesBridgeInitializer, IConnectivityReporter, IMelvitiaServicesBridge
    {
        IMelvitiaServices _melvitiaServices;

        bool _isInitialized;

        /// <summary>
        /// Goes through ExceptionUtils.GetNonNullOrThrow on the stored field, which stays null
        /// until Initialize runs, so public members test _isInitialized before reaching it.
        /// </summary>
        IMelvitiaServices MelvitiaServices => ExceptionUtils.GetNonNullOrThrow(_melvitiaServices, nameof(_melvitiaServices), nameof(MelvitiaServices));

        public event EventHandler<ConnectivityStateChangedEventArgs> ConnectivityStateChanged;

        IDesktopConnectorService DesktopConnectorService => MelvitiaServices.DesktopConnectorService;

        public void Initialize(IMelvitiaServices melvitiaServices)
        {
            Check.IsNotNull(melvitiaServices, nameof(melvitiaServices));

            _melvitiaServices = melvitiaServices;
            _melvitiaServices.ReceiveConnectivityStateChangedEvents(ConnectivityStateChangeHandler);

            // The flag is set before the online check so that handlers raised just below already
            // see IsOnline return true.
            _isInitialized = true;
            if (MelvitiaServices.IsOnline())
            {
                // Only an Online state is announced here; when offline, nothing is raised until
                // the services report a change.
                ConnectivityStateChanged?.Invoke(this, new ConnectivityStateChangedEventArgs(Common.Utilities.Net.ConnectivityState.Online, false));
            }
        }

        public bool IsOnline()
        {
            return _isInitialized && MelvitiaServices.IsOnline();
        }

        public FilePath GetInventorProjectFromWorkspacePaths(FilePath sourceFile)
        {
            if (!_isInitialized)
                return null;

            return MelvitiaServices.DesktopConnectorService.GetInventorProjectFromWorkspacePaths(sourceFile);
        }

        void ConnectivityStateChangeHandler(object sender, ConnectivityStateChangedEventArgs e)
        {
            ConnectivityStateChanged?.Invoke(sender, e);
        }

        public IEnumerable<ILegacyDataSourceInstance> GetLegacyDataSourceInstances()
        {
            if (!_isInitialized)
                return Enumerable.Empty<ILegacyDataSourceInstance>();
            else
            {
                // ToList materializes the wrapped results, so callers get a fixed snapshot instead
                // of re-querying the service on each enumeration.
                return DesktopConnectorService
                        .GetDataSources(new ExecutionContext())
                        .Where(x => !IsExcludedDataSourceInstance(x))
                        .Select(x => new LegacyDataSourceInstanceWrapper(x))
                        .ToList();
            }
        }

        /// <summary>
        /// Instances whose capabilities report smart sync enabled are left out of the legacy list.
        /// </summary>
        static bool IsExcludedDataSourceInstance(DataSourceInstance dsi)
        {
            return dsi.Capabilites.IsSmartSyncEnabled;
        }
    }

    internal sealed class LegacyDataSourceInstanceWrapper : ILegacyDataSourceInstance
    {
        private readonly DataSourceInstance _dataSourceInstance;

        public LegacyDataSourceInstanceWrapper(DataSourceInstance dsi)
        {
            _dataSourceInstance = dsi;
        }

        public string DataSourceType => _dataSourceInstance.DataSourceType;

        public Guid Id => _dataSourceInstance.Id;

        public string Name => _dataSourceInstance.Name;
    }
}
