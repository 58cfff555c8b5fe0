using System.Runtime.Serialization;

namespace JALVIREX.Service.Contracts
{
    /// <summary>
    /// The host's caches, as clients name them.
    /// </summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public enum FrameworkCacheNames
    {
        [EnumMember]
        MemoryCache,
        [EnumMember]
        CodeReference
    }
}
