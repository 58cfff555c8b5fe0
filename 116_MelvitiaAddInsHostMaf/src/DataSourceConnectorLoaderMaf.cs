/*
 * Finds pipeline add-ins that implement the drive data source factory host view, activates each in
 * an add-in process, and wraps the activated instances as connector factories.
 * LoadFactoryInstancesAsync drives the flow: it consults the startup probe, gets tokens from
 * FindAddInTokensAsync, drops two legacy token names, activates the rest in parallel through
 * CreateMafInstancesAsync and CreateMafInstance, then builds one DataSourceConnectorFactory per
 * instance. A failing add-in is logged and skipped, except the token named Disk Factory, whose
 * failure is rethrown.
 */
using System;
using System.AddIn.Hosting;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.AddIns.Host.Maf.Currency;
using Melvitia.AddIns.Host.Maf.Utilities;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Collections;
using Melvitia.Common.Utilities.ExtensionMethods;

namespace Melvitia.AddIns.Host.Maf
{
    /// <inheritdoc cref="IDataSourceConnectorLoader" />
    internal sealed class DataSourceConnectorLoaderMaf : IDataSourceConnectorLoader
    {
        /// <summary>
        /// Every collaborator is null-checked and stored. Nothing is searched, started or activated
        /// until LoadFactoryInstancesAsync runs.
        /// </summary>
        public DataSourceConnectorLoaderMaf(
            FolderPath mafPipelineRootFolder,
            IEnumerable<FolderPath> mafAlternateSearchPaths,
            ICoreServices coreServices,
            IConnectivityManager connectivityManager,
            IAddInUtils addInUtils,
            IAddInProcessStartupProbe startupProbe,
            System.Globalization.CultureInfo language)
        {
            Check.IsNotNull(mafPipelineRootFolder, nameof(mafPipelineRootFolder));
            Check.IsNotNull(coreServices, nameof(coreServices));
            Check.IsNotNull(connectivityManager, nameof(connectivityManager));
            Check.IsNotNull(language, nameof(language));
            Check.IsNotNull(mafAlternateSearchPaths, nameof(mafAlternateSearchPaths));
            Check.IsNotNull(addInUtils, nameof(addInUtils));
            Check.IsNotNull(startupProbe, nameof(startupProbe));

            _coreServices = coreServices;
            _connectivityManager = connectivityManager;
            // The core services may supply no logger, so _logger can be null. That is why every
            // log call in this class uses the null-conditional operator.
            _logger = _coreServices.Logger?.CreateContextLogger("DataSourceConnectorLoader");
            _mafPipelineRootFolder = mafPipelineRootFolder;
            _mafAlternateSearchPaths = mafAlternateSearchPaths;
            _addInUtils = addInUtils;
            _startupProbe = startupProbe;
            _language = language;
        }

        /// <summary>
        /// Returns an empty sequence when the startup probe reports an exception or activation
        /// surfaces an AddInException. A Disk Factory failure while wrapping an instance always
        /// propagates. A Disk Factory failure during activation propagates unless it is an
        /// AddInException.
        /// </summary>
        public async Task<IEnumerable<IDataSourceConnectorFactory>> LoadFactoryInstancesAsync(
            FolderPath defaultWorkspaceRoot,
            IHostInformation hostInformation)
        {
            Check.IsNotNull(defaultWorkspaceRoot, nameof(defaultWorkspaceRoot));
            Check.IsNotNull(hostInformation, nameof(hostInformation));

            // The probe is awaited before any search, so no tokens are activated when the add-in
            // process could not start.
            var startupException = await _startupProbe.GetStartupExceptionAsync().ConfigureAwait(false);
            if (startupException != null)
            {
                _logger?.Log(LogType.Error, ex: startupException, messageTemplate: "Add-in process startup probe failed. Some drive connectors will not be loaded.");
                return Array.Empty<IDataSourceConnectorFactory>();
            }

            var results = new List<IDataSourceConnectorFactory>();
            IEnumerable<AddInToken> tokens = await FindAddInTokensAsync(typeof(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IDriveDataSourceFactory)).ConfigureAwait(false);
            
            // This filter is lazy, so the name check and its warning run only when
            // CreateMafInstancesAsync enumerates the tokens. Names are compared
            // case-insensitively, so the two legacy names are skipped in any casing.
            tokens = tokens.Where(t =>
            {
                var isFusionFactory = t.Name.Equals("Fusion Factory", StringComparison.OrdinalIgnoreCase);
                var isDocsConnectorFactory = t.Name.Equals("Autodesk Docs Connector Factory", StringComparison.OrdinalIgnoreCase);
                var result = isFusionFactory || isDocsConnectorFactory;
                if (result)
                {
                    _logger?.Log(LogType.Warning, "Running directory includes legacy addin {addinName}. Skipping loading this addin", t.Name);
                }

                return !result;
            });
            
            IEnumerable<MafInstance<Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IDriveDataSourceFactory>> dataSourceFactories;

            // Only AddInException is caught here. It can arrive, for example, when the Disk
            // Factory activation rethrows inside its task and Task.WhenAll surfaces that
            // exception. Any other exception leaves the method.
            try
            {
                dataSourceFactories = await CreateMafInstancesAsync<Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IDriveDataSourceFactory>(tokens).ConfigureAwait(false);
            }
            catch (AddInException ex)
            {
                _logger?.Log(LogType.Error, ex, "Add-in process failed during factory loading. Some drive connectors will not be loaded.");
                return Array.Empty<IDataSourceConnectorFactory>();
            }

            // Each wrapper is built separately, so one failing add-in does not stop the others
            // from being added.
            using (_logger?.CreatePerformanceLog(LogType.Info, "Initializing factory instances"))
            {
                foreach (var dataSourceFactory in dataSourceFactories)
                {
                    try
                    {
                        results.Add(new DataSourceConnectorFactory(
                            _logger,
                            _coreServices,
                            _connectivityManager,
                            hostInformation,
                            defaultWorkspaceRoot,
                            _language,
                            dataSourceFactory));
                    }
                    catch (Exception ex)
                    {
                        _logger?.Log(LogType.Error, ex: ex, messageTemplate: "Unable to load factory instance for {DataSource}", dataSourceFactory.Token.Name);
                        // Any other add-in whose wrapper fails is logged and left out of the
                        // results. The Disk Factory is treated as required, so its failure aborts
                        // the whole load. This comparison is exact and case-sensitive.
                        if (dataSourceFactory.Token.Name.Equals("Disk Factory", StringComparison.InvariantCulture))
                        {
                            throw;
                        }
                    }
                }

                return results;
            }
        }

        /// <summary>
        /// Builds a fresh instance from the same token, repeating process creation, activation and
        /// identity registration. It is passed to every MafInstance as its repair callback.
        /// </summary>
        private MafInstance<T> RepairInstance<T>(MafInstance<T> mafInstance) => CreateMafInstance<T>(mafInstance.Token);

        private async Task<List<AddInToken>> FindAddInTokensAsync(Type interfaceType)
        {
            // When this environment variable is present, discovery is skipped and an empty list is
            // returned, so no add-ins load.
            if(Environment.GetEnvironmentVariable("DesktopConnector.DisableMaf") is not null)
            {
                _logger?.Log(LogType.Warning, "Skipping detecting MAF addins due to environment variable...");
                return new List<AddInToken>();
            }

            // AddInStore.FindAddIns searches the pipeline folders synchronously, so the search
            // runs on the thread pool and the caller's thread stays free. ToList materializes the
            // tokens inside that work item.
            var addIns = await
                Task.Run(() =>
                {
                    // The alternate paths are converted to strings once, so the same array feeds
                    // both the log entry and the search.
                    var alternateSearchPaths = _mafAlternateSearchPaths.Select(p => p.Value).ToArray();
                    
                    using(_logger?.CreatePerformanceLog(LogType.Trace, null,
                              new[]
                              {
                                  KeyValuePairUtils.CreateStringPair("PipelineFolder", _mafPipelineRootFolder.Value),
                                  KeyValuePairUtils.CreateStringPair("AlternateLocations", string.Join(", ", alternateSearchPaths))
                              }, $"Searching for {interfaceType.Name} add-ins"))
                    {
                        return AddInStore.FindAddIns(
                            interfaceType,
                            _mafPipelineRootFolder,
                            alternateSearchPaths).ToList();
                    }
                }).ConfigureAwait(false);
            _logger?.Log(LogType.Trace, "Found {NumTokens} {Interface} tokens", addIns.Count, interfaceType.Name);
            return addIns;
        }

        /// <summary>
        /// Each token is activated in its own thread-pool task, and the tasks run concurrently. A
        /// task for a non-required add-in that fails returns null, and those nulls are filtered out
        /// before returning.
        /// </summary>
        private async Task<IEnumerable<MafInstance<T>>> CreateMafInstancesAsync<T>(IEnumerable<AddInToken> tokens)
        {
            var interfaceType = typeof(T);
            // ConcurrentBag does not keep insertion order, so the returned instances need not
            // follow the token order.
            var tasks = new ConcurrentBag<Task<MafInstance<T>>>();

            using (_logger?.CreatePerformanceLog(LogType.Info, "Loading {Interface} instances", interfaceType.Name))
            {
                foreach (var token in tokens)
                {
                    _logger?.Log(LogType.Info, "Loading {Interface} instance: {FactoryName}", interfaceType.Name, token.Name);
                    
                    // The lambda captures the foreach variable. Each iteration has its own copy of
                    // that variable, so each task activates a different token.
                    var task = Task.Run(() =>
                    {
                        try
                        {
                            return CreateMafInstance<T>(token);
                        }
                        catch (Exception ex)
                        {
                            _logger?.Log(LogType.Error, ex, "Unable to load {Interface} for {DataSource}", interfaceType.Name, token.Name);

                            // Rethrowing for the required Disk Factory faults its task, which
                            // makes the Task.WhenAll below throw.
                            if (token.Name.Equals("Disk Factory", StringComparison.InvariantCulture))
                            {
                                throw;
                            }
                            
                            return null;
                        }
                    } );
                    tasks.Add(task);
                }
            }

            using (_logger?.CreatePerformanceLog(LogType.Trace, "Awaiting all token activations"))
            {
                // Awaiting WhenAll rethrows the first fault among the tasks. Once it completes
                // normally, every task has finished successfully, so reading Result below does not
                // block.
                await Task.WhenAll(tasks).ConfigureAwait(false);
            }

            return tasks.Select(t => t.Result).WhereNotNull().ToList();
        }

        /// <summary>
        /// Order matters here. The token is activated before the process identity is written, so a
        /// failed activation throws and no identity is recorded for that process.
        /// </summary>
        private MafInstance<T> CreateMafInstance<T>(AddInToken token)
        {
            // Each call obtains its own add-in process from the retrying start helper. Only the
            // process is kept from the returned value.
            var process = _addInUtils.CreateAddInProcessWithRetryStart().AddInProcess;

            var result = ActivateToken<T>(token, process);

            // Records the process id together with the interface and token names. The last two
            // arguments are passed as null.
            _addInProcessIdentityManager.WriteAddInProcessIdentity(
                process.ProcessId,
                typeof(T).Name,
                token.Name,
                null,
                (IList<string>)null);
            return new MafInstance<T>(result, token, process, RepairInstance);
        }

        /// <summary>
        ///     Activates the add-in token in the given add-in process.
        /// </summary>
        private static T ActivateToken<T>(AddInToken token, AddInProcess process)
        {
            // Host security level gives the add-in the same permission level as the host.
            return token.Activate<T>(process, AddInSecurityLevel.Host);
        }

        private readonly ICoreServices _coreServices;
        private readonly IConnectivityManager _connectivityManager;
        private readonly ILogger _logger;
        private readonly FolderPath _mafPipelineRootFolder;
        private readonly System.Collections.Generic.IEnumerable<FolderPath> _mafAlternateSearchPaths;
        private readonly System.Globalization.CultureInfo _language;
        private readonly IAddInUtils _addInUtils;
        private readonly IAddInProcessStartupProbe _startupProbe;
        /// <summary>
        /// One identity writer per loader, tagged with this assembly's four-part version, records
        /// every add-in process this loader activates a token in.
        /// </summary>
        private readonly AddInProcessIdentity _addInProcessIdentityManager =
            new AddInProcessIdentity($"DesktopConnector-{System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(4)}");
    }
}
