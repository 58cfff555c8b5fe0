/*
 * Holds custom settings for the file-properties section and produces copies of them. Clone and
 * GetDefault each build a new instance and fill BlockPropConfig from the current value's Clone or
 * GetDefault, leaving it null when the current value is null.
 */
using JALVIREX.Service.Contracts.Configuration;
using System.Runtime.Serialization;

namespace JALVIREX.Service.Contracts
{
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public class FilePropertiesCustomConfig : ModelBase
    {
        public FilePropertiesCustomConfig Clone()
        {
            var result = new FilePropertiesCustomConfig();
            if (BlockPropConfig != null)
                result.BlockPropConfig = BlockPropConfig.Clone();

            return result;
        }

        /// <summary>
        /// The ConfigDescription attribute places this member in the FileProperties section as a
        /// user-visible node with children and display order 3.
        /// </summary>
        private BlockPropertyConfig _blockPropertyCfg;
        [DataMember]
        [ConfigDescription(Name = "BlockPropertyConfig", SectionName = "FileProperties", HasChildren = true, VisibleToUser = true, DisplayOrder = 3)]
        public BlockPropertyConfig BlockPropConfig
        {
            get { return _blockPropertyCfg; }
            set
            {
                _blockPropertyCfg = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Because this is an instance method, the result depends on this instance: a null
        /// BlockPropConfig here yields a result without one.
        /// </summary>
        public FilePropertiesCustomConfig GetDefault()
        {
            var result = new FilePropertiesCustomConfig();
            if (BlockPropConfig != null)
                result.BlockPropConfig = BlockPropConfig.GetDefault();

            return result;
        }
    }
}
