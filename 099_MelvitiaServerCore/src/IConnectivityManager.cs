using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Net;
using Melvitia.Server.Core.PendingTasks;
using Melvitia.Server.Core.Service;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

namespace Melvitia.Server.Core
{
    /// <summary>
    /// Interface for the ConnectivityManager.
    /// </summary>
    internal interface IConnectivityManager
    {
        /// <summary>
        /// Goes online asynchronously.
        /// </summary>
        /// <param name="executionContext">The ExecutionContext.</param>
        /// <param name="service">The DesktopConnectorServiceInternal.</param>
        /// <param name="facilities">The facilities.</param>
        /// <param name="dataSourceManager">The DataSourceManager.</param>
        /// <param name="setDataSourceManager">The action to set the IDataSourceManager.</param>
        /// <param name="getDataSourcesFunc">A function to retrieve the data sources from a new ExecutionContext.</param>
        Task GoOnlineAsync(ExecutionContext executionContext, Service.DesktopConnectorService.vtip.DesktopConnectorService service, IFacilities facilities, IDataSourceManager dataSourceManager, Action<IDataSourceManager> setDataSourceManager, Func<ExecutionContext, IEnumerable<DataSourceInstance>> getDataSourcesFunc);

        /// <summary>
        /// Goes offline asynchronously.
        /// </summary>
        /// <param name="executionContext">The ExecutionContext.</param>
        /// <param name="forced">Indicates if this transition was forced.</param>
        /// <param name="reason">The reason the transition is occurring.</param>
        /// <param name="facilities">The ITIP facilities.</param>
        /// <param name="dataSourceManager">The DataSourceManager.</param>
        /// <param name="setDataSourceManager">The action to set the IDataSourceManager.</param>
        /// <param name="getDataSourcesFunc">A function to retrieve the data sources from a new ExecutionContext.</param>
        Task GoOfflineAsync(ExecutionContext executionContext, bool forced, string reason, IFacilities facilities, IDataSourceManager dataSourceManager, Action<IDataSourceManager> setDataSourceManager, Func<ExecutionContext, IEnumerable<DataSourceInstance>> getDataSourcesFunc);

        /// <summary>
        /// Gets the connectivity state.
        /// </summary>
        ConnectivityState ConnectivityState { get; }

        /// <summary>
        /// Gets the time ITIP went offline.
        /// </summary>
        DateTime OfflineStartTime { get; }

        /// <summary>
        /// Gets the period the items are preemptively being made available.
        /// </summary>
        TimeSpan OfflineAccessPeriod { get; }

        /// <summary>
        /// Gets the full time that the items will be accessible until they are going to be expired.
        /// </summary>
        DateTime OfflineItemsAccessibleTime { get; }

        /// <summary>
        /// Gets an IDisposable object for showing the SystemTransition UI status for the given execution scope. This is a wrapper around running some task where
        /// we wait for all of the file system providers to be in the given state.
        /// </summary>
        /// <param name="tooltip">The tooltip to display for the SystemTransition UI.</param>
        IDisposable EnterSystemTransitionContext(string tooltip);

        /// <summary>
        /// Gets raised when the ConnectivityManager transitions from online to offline or offline to online.
        /// </summary>
        event EventHandler<ConnectivityStateChangedEventArgs> ConnectivityStateChanged;

        /// <summary>
        /// Gets raised when ITIP is preparing to go offline or online.
        /// </summary>
        event EventHandler<SystemTransitionEventArgs> SystemTransition;
    }
}
