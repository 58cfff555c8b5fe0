using System.Runtime.Serialization;

namespace JALVIREX.Service.Contracts
{
    /// <summary>
    /// Wire form of System.Diagnostics.TraceEventType; each member keeps that type's number.
    /// </summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public enum TraceEventTypeResult
    {
        [EnumMember]
        Critical = 1,
        [EnumMember]
        Error = 2,
        [EnumMember]
        Warning = 4,
        [EnumMember]
        Information = 8,
        [EnumMember]
        Verbose = 16,
        [EnumMember]
        Start = 256,
        [EnumMember]
        Stop = 512,
        [EnumMember]
        Suspend = 1024,
        [EnumMember]
        Resume = 2048,
        [EnumMember]
        Transfer = 4096
    }
}
