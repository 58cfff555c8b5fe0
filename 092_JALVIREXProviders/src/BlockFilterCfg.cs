using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using JALVIREX.Providers.Contracts;

namespace JALVIREX.Providers
{
    /// <summary>
    /// BlockFilterCfg can be used to filter block  when configuration service was registered.
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "FilterConfig")]
    public sealed class BlockFilterCfg : IBlockFilterCfg
    {
        /// <summary>
        /// Serializes as a DWG element holding one Block element per filter inside the FilterConfig
        /// root.
        /// </summary>
        [XmlArray("DWG"), XmlArrayItem("Block", typeof(BlockFilter))]
        public BlockFilter[] DwgBlockFilters;

        public BlockFilterCfg()
        {
            // An empty array rather than null lets the interface view be enumerated before
            // anything is loaded.
            this.DwgBlockFilters = Array.Empty<BlockFilter>();
        }

        IReadOnlyCollection<IBlockFilter> IBlockFilterCfg.DwgBlockFilters => this.DwgBlockFilters;
    }
}
