using System.Xml.Serialization;

namespace Melvitia.Common.Utilities.FileSystemMonitor.Configuration;

/// <summary>The file system monitor's configuration file (root element FileSystemMonitorConfig).</summary>
[XmlRoot("FileSystemMonitorConfig")]
public sealed class FileSystemMonitorConfig
{
    [XmlElement("Processes")]
    public FileSystemMonitorConfigProcesses Processes { get; set; } = new FileSystemMonitorConfigProcesses();
}
