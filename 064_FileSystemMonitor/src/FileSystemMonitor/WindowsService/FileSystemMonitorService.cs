using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using FileSystemMonitor.Core;
using FileSystemMonitor.Service.Sdk.FileSystemMonitorService;
using CoreMonitorFolder = FileSystemMonitor.Core.MonitorFolder;
using MonitorFolder = FileSystemMonitor.Service.Sdk.FileSystemMonitorService.MonitorFolder;

namespace FileSystemMonitor.WindowsService
{
    /// <summary>
    /// The service's endpoint: one session per client, whose calls go to the file system monitor; the events of
    /// the client's folders go back through the client's callback.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, ConcurrencyMode = ConcurrencyMode.Multiple)]
    internal sealed class FileSystemMonitorService : IFileSystemMonitorService
    {
        internal const string Namespace = "http://schemas.autodesk.com/ws/2014/11/11/FileSystemMonitorService";

        private static FileSystemMonitorSingleton Monitor => FileSystemMonitorSingleton.Instance;

        /// <summary>The logger whose levels ConfigureLogging sets; none when the host runs without one.</summary>
        internal static SerilogLogger Logger { get; set; }

        public bool Ping() => true;

        public Task<bool> PingAsync() => Task.FromResult(Ping());

        public GlobalProcessFilters GetGlobalProcessFilters()
        {
            var filters = Monitor.GetGlobalProcessFilters()?.FiltersConfigInfo ?? new Filters();
            return new GlobalProcessFilters
            {
                FileExtensions = filters.FileExtensions.ToArray(),
                FileNames = filters.FileNames.ToArray(),
                FileNameContains = filters.FileNameContains.ToArray(),
                PathContains = filters.PathContains.ToArray(),
                AllowFilesWithoutExtension = filters.AllowFilesWithoutExtension,
            };
        }

        public Task<GlobalProcessFilters> GetGlobalProcessFiltersAsync() => Task.FromResult(GetGlobalProcessFilters());

        /// <summary>
        /// Replaces the calling process's folders; the caller is the process named by the call's ProcId header.
        /// </summary>
        public void SetMonitorFolders(MonitorFolder[] monitorFolders)
        {
            var context = OperationContext.Current;
            var owner = FileSystemMonitorSingleton.ValidateCallingProcess(context.IncomingMessageHeaders.GetHeader<int>("ProcId", Namespace));
            var callback = new ClientNotification(context.GetCallbackChannel<IFileSystemMonitorServiceCallback>());
            Monitor.SetMonitorFolders(owner, (monitorFolders ?? new MonitorFolder[0]).Select(f => new CoreMonitorFolder(f.Path, f.Recurse, callback)).ToList());
        }

        public Task SetMonitorFoldersAsync(MonitorFolder[] monitorFolders)
        {
            SetMonitorFolders(monitorFolders);
            return Task.FromResult(0);
        }

        public void PrepareFilesForOpen(string[] prepareFiles) => Monitor.PrepareFilesForOpen(prepareFiles);

        public Task PrepareFilesForOpenAsync(string[] prepareFiles)
        {
            PrepareFilesForOpen(prepareFiles);
            return Task.FromResult(0);
        }

        public void SetConfigurationLocation(string path) => Monitor.SetConfigurationLocation(path);

        public Task SetConfigurationLocationAsync(string path)
        {
            SetConfigurationLocation(path);
            return Task.FromResult(0);
        }

        public void ConfigureLogging(bool enableFsmLogging, string fsmLogLevel) => Logger?.ConfigureLogLevels(enableFsmLogging, fsmLogLevel);

        public Task ConfigureLoggingAsync(bool enableFsmLogging, string fsmLogLevel)
        {
            ConfigureLogging(enableFsmLogging, fsmLogLevel);
            return Task.FromResult(0);
        }
    }
}
