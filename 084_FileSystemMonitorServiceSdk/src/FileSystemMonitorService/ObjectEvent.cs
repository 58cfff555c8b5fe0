namespace FileSystemMonitor.Service.Sdk.FileSystemMonitorService
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// One file system event of a monitored folder as the service sends it.
    /// </summary>
    [DataContract(Name = "ObjectEvent", Namespace = FileSystemMonitorServiceClient.Namespace)]
    public class ObjectEvent
    {
        [DataMember]
        public string User { get; set; }

        [DataMember]
        public string Path { get; set; }

        [DataMember]
        public ObjectType Object { get; set; }

        [DataMember]
        public EventType Event { get; set; }

        [DataMember]
        public StageType Stage { get; set; }

        [DataMember]
        public DateTime EventDateTime { get; set; }

        [DataMember]
        public bool IsHidden { get; set; }

        [DataMember]
        public ProcessInfo ProcessArgsData { get; set; }

        [DataMember]
        public Dictionary<string, string> Properties { get; set; }
    }
}
