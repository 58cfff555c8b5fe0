using System.Collections.Generic;
using JALVIREX.AddIns.Contracts;

namespace JALVIREX.Core.Configuration.Currencies
{
    /// <summary>
    /// the configuration of a block property.
    /// </summary>
    /// <remarks>
    /// some parsers could filter properties names of blocks if this is enabled. This
    /// makes sense in some cases for example in the case of a configuration file. Configuration files
    /// could contain information of shortkey maps where the shortcuts names are used as properties. using
    /// those properties as information would be a problem. So the BlockPropertyCfg is important if the file
    /// name filter will not be used in the reader.
    /// </remarks>
    public class BlockPropertyCfg
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BlockPropertyCfg" /> class.
        /// </summary>
        /// <param name="supportsBlockProperty">if set to <c>true</c> [supports block properties].</param>
        /// <param name="blockFilterNames">This is the array of block names that will not be used for property extraction.</param>
        public BlockPropertyCfg(BoolCfg supportsBlockProperty, StringsCfg blockFilterNames)
        {
            // Both configuration objects are stored as given, without a null check.
            this.SupportsBlockProperty = supportsBlockProperty;
            this.BlockFilterNames = blockFilterNames;
        }

        /// <summary>
        /// Intialize this type with the specified configuration.
        /// </summary>
        /// <param name="blockPropertyCfg">The configuration to be used.</param>
        /// <remarks>
        /// This is a convenience copy constructor.
        /// </remarks>
        public BlockPropertyCfg(IBlockPropertyCfg blockPropertyCfg)
        {
            // Both true and false are allowed and the default is false, so this never throws for
            // any incoming flag. It is created read-only, so a later Value assignment throws.
            this.SupportsBlockProperty = new BoolCfg(new List<bool> { true, false }, blockPropertyCfg.SupportsBlockProperty, true, false);
            // A null filter list becomes an empty list. Otherwise the list is copied, so later
            // changes to the source do not show here. The entry stays writable, with an empty
            // default.
            this.BlockFilterNames = new StringsCfg(blockPropertyCfg.BlockFilterNames == null ? new List<string>() : new List<string>(blockPropertyCfg.BlockFilterNames), false, new List<string>());
        }

        /// <summary>
        /// Gets a value indicating whether or not blocks are supported by this provider.
        /// </summary>
        public BoolCfg SupportsBlockProperty
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets an array containing block names that will not be searched for properties..
        /// </summary>
        public StringsCfg BlockFilterNames
        {
            get;
            private set;
        }
    }
}
