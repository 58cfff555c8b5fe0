using System.Runtime.Serialization;

namespace JALVIREX.Service.Contracts
{
    /// <summary>Enabled state option of a provider configuration (values match the add-in contract).</summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public enum Status
    {
        [EnumMember]
        False,
        [EnumMember]
        True,
        [EnumMember]
        Never
    }
}
