using System.Linq;
using System.Runtime.Serialization;

namespace JALVIREX.Service.Contracts
{
    /// <summary>The properties of a file, as all providers that took it returned them.</summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public class GetFilePropertiesResult : ModelBase
    {
        [DataMember]
        public string FileName { get; set; }

        [DataMember]
        public bool Success { get; set; }

        [DataMember]
        public bool ProviderFailureOccurred { get; set; }

        [DataMember]
        public string Exception { get; set; }

        [DataMember]
        public FileProperty[] FileProperties { get; set; }

        [DataMember]
        public GetFilePropertiesServiceResult[] FilePropertyProviderResults { get; set; }

        [DataMember]
        public ProviderPropertyResult[] ResultPropertiesArray { get; set; }

        [DataMember]
        public long ElapsedExecutionTime { get; set; }

        [DataMember]
        public long ElapsedProviderServiceExecutionTime { get; set; }

        /// <summary>Set when a property that a provider returned carries an error.</summary>
        public bool HasInvalidProperties => (FileProperties ?? new FileProperty[0])
            .Concat((FilePropertyProviderResults ?? new GetFilePropertiesServiceResult[0]).SelectMany(r => r.FileProperties ?? new FileProperty[0]))
            .Any(p => !string.IsNullOrEmpty(p.Exception));
    }
}
