namespace FileSystemMonitor.Service.Sdk.FileSystemMonitorService
{
    [System.Runtime.Serialization.DataContract(Name = "ObjectType", Namespace = FileSystemMonitorServiceClient.Namespace)]
    public enum ObjectType
    {
        [System.Runtime.Serialization.EnumMember]
        file = 0,
        [System.Runtime.Serialization.EnumMember]
        folder = 1,
    }
}
