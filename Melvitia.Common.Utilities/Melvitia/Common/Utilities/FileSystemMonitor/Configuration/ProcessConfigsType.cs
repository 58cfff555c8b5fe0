using System.Collections.Generic;
using System.Xml.Serialization;

namespace Melvitia.Common.Utilities.FileSystemMonitor.Configuration;

public sealed class ProcessConfigsType
{
    [XmlElement("ProcessConfig")]
    public List<ProcessConfigsTypeProcessConfig> ProcessConfigs { get; set; } = new List<ProcessConfigsTypeProcessConfig>();
}
