using System.Xml.Serialization;

namespace Melvitia.Common.Utilities.FileSystemMonitor.Configuration;

/// <summary>
/// The processes watched: settings for all (Global), and lists of processes to watch only,
/// to leave out, or to treat otherwise than by default.
/// </summary>
public sealed class FileSystemMonitorConfigProcesses
{
    [XmlElement("Global")]
    public FileSystemMonitorConfigProcessesGlobal Global { get; set; } = new FileSystemMonitorConfigProcessesGlobal();

    [XmlElement("IncludeOnly")]
    public ProcessConfigsType IncludeOnly { get; set; } = new ProcessConfigsType();

    [XmlElement("Exclude")]
    public ProcessConfigsType Exclude { get; set; } = new ProcessConfigsType();

    [XmlElement("DefaultOverride")]
    public ProcessConfigsType DefaultOverride { get; set; } = new ProcessConfigsType();
}
