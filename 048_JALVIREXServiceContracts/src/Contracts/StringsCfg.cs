using System.Collections.Generic;
using System.Runtime.Serialization;

namespace JALVIREX.Service.Contracts
{
    /// <summary>String list setting (older form).</summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public class StringsCfg : ModelBase
    {
        [DataMember]
        public List<string> Default { get; set; }

        [DataMember]
        public bool ReadOnly { get; set; }

        [DataMember]
        public List<string> Value { get; set; }
    }
}
