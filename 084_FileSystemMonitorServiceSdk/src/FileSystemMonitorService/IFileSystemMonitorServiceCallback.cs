namespace FileSystemMonitor.Service.Sdk.FileSystemMonitorService
{
    /// <summary>
    /// The callback contract: the service sends each file system event of a monitored folder.
    /// </summary>
    public interface IFileSystemMonitorServiceCallback
    {
        [System.ServiceModel.OperationContractAttribute(IsOneWay = true, Action = FileSystemMonitorServiceClient.Namespace + "/IFileSystemMonitorService/FileSystemObjectEvent")]
        void FileSystemObjectEvent(ObjectEvent args);
    }
}
