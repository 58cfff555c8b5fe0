using System.Runtime.Serialization;

namespace JALVIREX.Service.Contracts
{
    /// <summary>
    /// Wire form of the core's operation status; the members keep the core's order.
    /// </summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public enum OperationStatus
    {
        [EnumMember]
        NotProcessed,
        [EnumMember]
        Succeeded,
        [EnumMember]
        Failed,
        [EnumMember]
        NoOperationNeeded
    }
}
