using System.Xml.Serialization;

namespace Melvitia.Common.Utilities.FileSystemMonitor.Configuration;

/// <summary>The settings of one process, by its executable name.</summary>
public sealed class ProcessConfigsTypeProcessConfig
{
    [XmlAttribute("Name")]
    public string Name { get; set; } = string.Empty;

    [XmlAttribute("EnableEvents")]
    public bool EnableEvents { get; set; } = true;

    [XmlAttribute("KeepsFilesOpen")]
    public bool KeepsFilesOpen { get; set; }

    [XmlAttribute("SuppressLockNotifications")]
    public bool SuppressLockNotifications { get; set; }

    [XmlAttribute("SilentSync")]
    public bool SilentSync { get; set; }

    [XmlElement("AutoSync")]
    public AutoSyncType? AutoSync { get; set; }

    [XmlElement("SyncOnOpen")]
    public SyncOnOpenType? SyncOnOpen { get; set; }

    [XmlElement("Filters")]
    public FiltersType? Filters { get; set; }
}
