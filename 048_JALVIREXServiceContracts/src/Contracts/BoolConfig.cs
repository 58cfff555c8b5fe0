using System.Runtime.Serialization;

namespace JALVIREX.Service.Contracts
{
    /// <summary>
    /// A yes/no setting with its allowed values, default and current value.
    /// </summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public class BoolConfig : ModelBase
    {
        [DataMember]
        public bool[] Options { get; set; }

        [DataMember]
        public bool ReadOnly { get; set; }

        [DataMember]
        public bool Default { get; set; }

        [DataMember]
        public bool Value { get; set; }
    
        public BoolConfig Clone()
        {
            return new BoolConfig
            {
                Options = (bool[])Options?.Clone(),
                ReadOnly = ReadOnly,
                Default = Default,
                Value = Value
            };
        }

        /// <summary>
        /// A copy whose value is the default.
        /// </summary>
        public BoolConfig GetDefault()
        {
            var result = Clone();
            result.Value = Default;
            return result;
        }
    }
}
