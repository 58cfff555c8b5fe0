using System.Runtime.Serialization;

namespace JALVIREX.Service.Contracts
{
    /// <summary>Which provider properties a client asks for.</summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public enum ProviderPropertyOptions
    {
        /// <summary>The public properties.</summary>
        [EnumMember]
        None,
        /// <summary>Every property definition, public or not.</summary>
        [EnumMember]
        GetAllPropertyDefinitions
    }
}
