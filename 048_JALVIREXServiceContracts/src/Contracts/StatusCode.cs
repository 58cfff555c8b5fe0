using System.Runtime.Serialization;

namespace JALVIREX.Service.Contracts
{
    /// <summary>Outcome of a cancellable operation.</summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public enum StatusCode
    {
        [EnumMember]
        Ok,
        [EnumMember]
        Failed,
        [EnumMember]
        Cancelled,
        [EnumMember]
        InvalidToken
    }
}
