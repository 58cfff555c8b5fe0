using System.Runtime.Serialization;

namespace JALVIREX.Service.Contracts
{
    /// <summary>How provider processes are started (values match the add-in contract).</summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public enum ProcessesType
    {
        [EnumMember]
        Single,
        [EnumMember]
        PerInstance
    }
}
