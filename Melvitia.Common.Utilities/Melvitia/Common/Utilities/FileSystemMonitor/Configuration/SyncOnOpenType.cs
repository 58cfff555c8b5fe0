using System.Xml.Serialization;

namespace Melvitia.Common.Utilities.FileSystemMonitor.Configuration;

public sealed class SyncOnOpenType
{
    [XmlAttribute("Enabled")]
    public bool Enabled { get; set; } = true;

    /// <summary>Extensions (separated by ';') for which the opposite of Enabled applies.</summary>
    [XmlAttribute("OppositeEnabledExtensions")]
    public string? OppositeEnabledExtensions { get; set; }

    [XmlAttribute("PreparedFilesOnly")]
    public bool PreparedFilesOnly { get; set; }

    [XmlAttribute("AllowDownloadOfAlreadyOpenedFile")]
    public bool AllowDownloadOfAlreadyOpenedFile { get; set; }

    [XmlAttribute("FileExtensionRequired")]
    public bool FileExtensionRequired { get; set; }

    /// <summary>Access kinds (names separated by ';') an open must ask for to count.</summary>
    [XmlAttribute("DesiredAccessFilter")]
    public string? DesiredAccessFilter { get; set; }

    [XmlAttribute("ShareAccessFilter")]
    public string? ShareAccessFilter { get; set; }
}
