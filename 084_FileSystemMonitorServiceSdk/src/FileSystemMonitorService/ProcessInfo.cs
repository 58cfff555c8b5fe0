namespace FileSystemMonitor.Service.Sdk.FileSystemMonitorService
{
    using System.Runtime.Serialization;

    /// <summary>
    /// The process that caused an event, with the settings the service's process filters give it.
    /// </summary>
    [DataContract(Name = "ProcessInfo", Namespace = FileSystemMonitorServiceClient.Namespace)]
    public class ProcessInfo
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public bool KeepsFilesOpen { get; set; }

        [DataMember]
        public bool AllowFileDownloadWhileOpen { get; set; }

        [DataMember]
        public int AutoSyncInterval { get; set; }

        [DataMember]
        public bool SuppressLockNotifications { get; set; }

        [DataMember]
        public bool SilentSync { get; set; }
    }
}
