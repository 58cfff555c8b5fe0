namespace FileSystemMonitor.Service.Sdk.FileSystemMonitorService
{
    using System.Threading.Tasks;

    /// <summary>
    /// The service contract of the file system monitor service; events come back through
    /// <see cref="IFileSystemMonitorServiceCallback"/>.
    /// </summary>
    [System.ServiceModel.ServiceContractAttribute(Namespace = FileSystemMonitorServiceClient.Namespace, ConfigurationName = "FileSystemMonitorService.IFileSystemMonitorService", CallbackContract = typeof(IFileSystemMonitorServiceCallback))]
    public interface IFileSystemMonitorService
    {
        [System.ServiceModel.OperationContractAttribute(Action = FileSystemMonitorServiceClient.Namespace + "/IFileSystemMonitorService/Ping", ReplyAction = FileSystemMonitorServiceClient.Namespace + "/IFileSystemMonitorService/PingResponse")]
        bool Ping();

        [System.ServiceModel.OperationContractAttribute(Action = FileSystemMonitorServiceClient.Namespace + "/IFileSystemMonitorService/Ping", ReplyAction = FileSystemMonitorServiceClient.Namespace + "/IFileSystemMonitorService/PingResponse")]
        Task<bool> PingAsync();

        [System.ServiceModel.OperationContractAttribute(Action = FileSystemMonitorServiceClient.Namespace + "/IFileSystemMonitorService/GetGlobalProcessFilters", ReplyAction = FileSystemMonitorServiceClient.Namespace + "/IFileSystemMonitorService/GetGlobalProcessFiltersResponse")]
        GlobalProcessFilters GetGlobalProcessFilters();

        [System.ServiceModel.OperationContractAttribute(Action = FileSystemMonitorServiceClient.Namespace + "/IFileSystemMonitorService/GetGlobalProcessFilters", ReplyAction = FileSystemMonitorServiceClient.Namespace + "/IFileSystemMonitorService/GetGlobalProcessFiltersResponse")]
        Task<GlobalProcessFilters> GetGlobalProcessFiltersAsync();

        [System.ServiceModel.OperationContractAttribute(Action = FileSystemMonitorServiceClient.Namespace + "/IFileSystemMonitorService/SetMonitorFolders", ReplyAction = FileSystemMonitorServiceClient.Namespace + "/IFileSystemMonitorService/SetMonitorFoldersResponse")]
        void SetMonitorFolders(MonitorFolder[] monitorFolders);

        [System.ServiceModel.OperationContractAttribute(Action = FileSystemMonitorServiceClient.Namespace + "/IFileSystemMonitorService/SetMonitorFolders", ReplyAction = FileSystemMonitorServiceClient.Namespace + "/IFileSystemMonitorService/SetMonitorFoldersResponse")]
        Task SetMonitorFoldersAsync(MonitorFolder[] monitorFolders);

        [System.ServiceModel.OperationContractAttribute(Action = FileSystemMonitorServiceClient.Namespace + "/IFileSystemMonitorService/PrepareFilesForOpen", ReplyAction = FileSystemMonitorServiceClient.Namespace + "/IFileSystemMonitorService/PrepareFilesForOpenResponse")]
        void PrepareFilesForOpen(string[] prepareFiles);

        [System.ServiceModel.OperationContractAttribute(Action = FileSystemMonitorServiceClient.Namespace + "/IFileSystemMonitorService/PrepareFilesForOpen", ReplyAction = FileSystemMonitorServiceClient.Namespace + "/IFileSystemMonitorService/PrepareFilesForOpenResponse")]
        Task PrepareFilesForOpenAsync(string[] prepareFiles);

        [System.ServiceModel.OperationContractAttribute(Action = FileSystemMonitorServiceClient.Namespace + "/IFileSystemMonitorService/SetConfigurationLocation", ReplyAction = FileSystemMonitorServiceClient.Namespace + "/IFileSystemMonitorService/SetConfigurationLocationResponse")]
        void SetConfigurationLocation(string path);

        [System.ServiceModel.OperationContractAttribute(Action = FileSystemMonitorServiceClient.Namespace + "/IFileSystemMonitorService/SetConfigurationLocation", ReplyAction = FileSystemMonitorServiceClient.Namespace + "/IFileSystemMonitorService/SetConfigurationLocationResponse")]
        Task SetConfigurationLocationAsync(string path);

        [System.ServiceModel.OperationContractAttribute(Action = FileSystemMonitorServiceClient.Namespace + "/IFileSystemMonitorService/ConfigureLogging", ReplyAction = FileSystemMonitorServiceClient.Namespace + "/IFileSystemMonitorService/ConfigureLoggingResponse")]
        void ConfigureLogging(bool enableFsmLogging, string fsmLogLevel);

        [System.ServiceModel.OperationContractAttribute(Action = FileSystemMonitorServiceClient.Namespace + "/IFileSystemMonitorService/ConfigureLogging", ReplyAction = FileSystemMonitorServiceClient.Namespace + "/IFileSystemMonitorService/ConfigureLoggingResponse")]
        Task ConfigureLoggingAsync(bool enableFsmLogging, string fsmLogLevel);
    }
}
