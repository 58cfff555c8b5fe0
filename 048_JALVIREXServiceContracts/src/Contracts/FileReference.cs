using System;
using System.Runtime.Serialization;

namespace JALVIREX.Service.Contracts
{
    /// <summary>
    /// Wire form of a reference found in a file.
    /// </summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public class FileReference : ModelBase
    {
        [DataMember]
        public string RefId { get; set; }

        [DataMember]
        public string Path { get; set; }

        [DataMember]
        public string StoredPath { get; set; }

        [DataMember]
        public string FullPath { get; set; }

        [DataMember]
        public bool UpdateSupported { get; set; }

        [DataMember]
        public Guid? OperationProviderId { get; set; }

        [DataMember]
        public MetaData[] Metadata { get; set; }
    }
}
