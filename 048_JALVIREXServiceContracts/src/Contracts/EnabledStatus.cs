using System.Runtime.Serialization;

namespace JALVIREX.Service.Contracts
{
    /// <summary>Enabled state of a provider (values match the add-in contract).</summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public enum EnabledStatus
    {
        [EnumMember]
        False,
        [EnumMember]
        True,
        [EnumMember]
        Never
    }
}
