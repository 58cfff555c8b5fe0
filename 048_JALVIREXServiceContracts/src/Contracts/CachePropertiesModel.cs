using System.Runtime.Serialization;

namespace JALVIREX.Service.Contracts
{
    /// <summary>
    /// The settings of a cache as a client reads and saves them; Expiration is "Sliding" or
    /// "Absolute", ExpirationTime in minutes, PollingInterval in seconds.
    /// </summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public class CachePropertiesModel : ModelBase
    {
        [DataMember]
        public bool IsAvailable { get; set; }

        [DataMember]
        public string Expiration { get; set; }

        [DataMember]
        public int ExpirationTime { get; set; }

        [DataMember]
        public int PollingInterval { get; set; }

        [DataMember]
        public int PhysicalMemoryLimitPer { get; set; }

        [DataMember]
        public int TotalMemoryLimitMB { get; set; }
    }
}
