using System;
using System.Xml.Serialization;
using JALVIREX.Providers.Contracts;

namespace JALVIREX.Providers
{
    /// <summary>
    /// BlockFilter saves the basic filter settings for a block for to constistent using a all providers.
    /// </summary>
    [Serializable]
    public sealed class BlockFilter : IBlockFilter
    {
        /// <summary>
        /// Empty strings rather than null keep GUID safe for the ToUpper call made on every loaded
        /// entry.
        /// </summary>
        public BlockFilter()
        {
            this.BlockName = string.Empty;
            this.GUID = string.Empty;
        }

        /// <summary>
        /// Gets or sets the name of the block.
        /// The inner name .
        /// </summary>
        /// <value>
        /// The name of the block.
        /// </value>
        [XmlAttribute(AttributeName = "Name")]
        public string BlockName
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the GUID.
        /// The code of the configured filter block.
        /// </summary>
        /// <value>
        /// The GUID.
        /// </value>
        [XmlAttribute]
        public string GUID
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [extract attribute prompt].
        /// If [true], Value extract attribute promtp else property sheet name.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [extract attribute prompt]; otherwise, <c>false</c>.
        /// </value>
        [XmlAttribute]
        public bool ExtractAttributePrompt { get; set; } = true;
    }
}
