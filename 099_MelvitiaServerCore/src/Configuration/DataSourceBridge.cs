using System;
using System.Xml.Serialization;

namespace Melvitia.Server.Core.Configuration
{
    /// <summary>
    /// Data structure representing data source bridge info for serialization into the config file.
    /// </summary>
    public class DataSourceBridge
    {
        /// <summary>
        /// Name of the bridge. Distinct bridge will have different names
        /// </summary>
        [XmlAttribute]
        public string BridgeName { get; set; }
        /// <summary>
        /// Version of the bridge.
        /// </summary>
        [XmlAttribute]
        public string Version { get; set; }
        /// <summary>
        /// Whether the features of this bridge are enabled in Melvitia.
        /// </summary>
        [XmlAttribute]
        public bool Enabled { get; set; }

    }
}
