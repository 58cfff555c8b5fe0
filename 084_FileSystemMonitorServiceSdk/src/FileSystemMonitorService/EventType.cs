namespace FileSystemMonitor.Service.Sdk.FileSystemMonitorService
{
    [System.Runtime.Serialization.DataContract(Name = "EventType", Namespace = FileSystemMonitorServiceClient.Namespace)]
    public enum EventType
    {
        [System.Runtime.Serialization.EnumMember]
        open = 0,
        [System.Runtime.Serialization.EnumMember]
        create = 1,
        [System.Runtime.Serialization.EnumMember]
        edit = 2,
        [System.Runtime.Serialization.EnumMember]
        delete = 3,
        [System.Runtime.Serialization.EnumMember]
        rename = 4,
    }
}
