using System.Runtime.Serialization;

namespace JALVIREX.Service.Contracts
{
    /// <summary>
    /// Block property settings of a provider: whether block properties are read and through which filters.
    /// </summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public class BlockPropertyConfig : ModelBase
    {
        [DataMember]
        public BoolConfig SupportBlockProperty { get; set; }

        [DataMember]
        public StringsConfig BlockFilterNames { get; set; }
    
        public BlockPropertyConfig Clone()
        {
            return new BlockPropertyConfig
            {
                SupportBlockProperty = SupportBlockProperty?.Clone(),
                BlockFilterNames = BlockFilterNames?.Clone()
            };
        }

        public BlockPropertyConfig GetDefault()
        {
            return new BlockPropertyConfig
            {
                SupportBlockProperty = SupportBlockProperty?.GetDefault(),
                BlockFilterNames = BlockFilterNames?.GetDefault()
            };
        }
    }
}
