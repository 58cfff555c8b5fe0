using System.Xml.Serialization;

namespace Melvitia.Common.Utilities.FileSystemMonitor.Configuration;

public sealed class FileSystemMonitorConfigProcessesGlobal
{
    [XmlElement("AutoSync")]
    public AutoSyncType? AutoSync { get; set; }

    [XmlElement("Filters")]
    public FiltersType? Filters { get; set; }
}
