using System.Runtime.Serialization;

namespace JALVIREX.Service.Contracts
{
    /// <summary>
    /// Data type of a provider property; the values match those of the add-in contracts.
    /// </summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public enum PropertyDataType
    {
        [EnumMember]
        Bool,
        [EnumMember]
        Integer,
        [EnumMember]
        String
    }
}
