using System;
using System.Runtime.Serialization;

namespace JALVIREX.Service.Contracts
{
    /// <summary>
    /// Wire form of a reference made of several references of one file.
    /// </summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public class ComposedFileReference : ModelBase
    {
        [DataMember]
        public string RefId { get; set; }

        [DataMember]
        public string Path { get; set; }

        [DataMember]
        public string FullPath { get; set; }

        [DataMember]
        public string[] ComposedRfId { get; set; }

        [DataMember]
        public Guid? OperationProviderId { get; set; }
    }
}
