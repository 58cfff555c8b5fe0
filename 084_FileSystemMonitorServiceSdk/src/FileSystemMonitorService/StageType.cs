namespace FileSystemMonitor.Service.Sdk.FileSystemMonitorService
{
    [System.Runtime.Serialization.DataContract(Name = "StageType", Namespace = FileSystemMonitorServiceClient.Namespace)]
    public enum StageType
    {
        [System.Runtime.Serialization.EnumMember]
        pre = 0,
        [System.Runtime.Serialization.EnumMember]
        post = 1,
    }
}
