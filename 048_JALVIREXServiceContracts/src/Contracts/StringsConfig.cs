using System.Runtime.Serialization;

namespace JALVIREX.Service.Contracts
{
    /// <summary>
    /// A list-of-text setting with its default and current value.
    /// </summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public class StringsConfig : ModelBase
    {
        [DataMember]
        public string[] Default { get; set; }

        [DataMember]
        public string[] Value { get; set; }

        [DataMember]
        public bool ReadOnly { get; set; }
    
        public StringsConfig Clone()
        {
            return new StringsConfig
            {
                Default = (string[])Default?.Clone(),
                Value = (string[])Value?.Clone(),
                ReadOnly = ReadOnly
            };
        }

        /// <summary>
        /// A copy whose value is the default.
        /// </summary>
        public StringsConfig GetDefault()
        {
            var result = Clone();
            result.Value = (string[])Default?.Clone();
            return result;
        }
    }
}
