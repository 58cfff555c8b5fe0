using System;
using System.Runtime.Serialization;

namespace JALVIREX.Service.Contracts
{
    /// <summary>
    /// What a client sees of one cached item.
    /// </summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public class CacheItemMetaData : ModelBase
    {
        [DataMember]
        public string CacheKey { get; set; }

        [DataMember]
        public string RawCacheKey { get; set; }

        [DataMember]
        public string DataType { get; set; }

        [DataMember]
        public string FileName { get; set; }

        [DataMember]
        public DateTime CreatedTime { get; set; }

        [DataMember]
        public CacheActions LastCacheAction { get; set; }
    }
}
