using System.Xml.Serialization;

namespace Melvitia.Common.Utilities.FileSystemMonitor.Configuration;

public sealed class AutoSyncType
{
    [XmlAttribute("Interval_Mins")]
    public int Interval_Mins { get; set; }
}
