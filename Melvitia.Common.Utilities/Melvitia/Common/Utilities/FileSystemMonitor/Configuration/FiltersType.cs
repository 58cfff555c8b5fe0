using System.Xml.Serialization;

namespace Melvitia.Common.Utilities.FileSystemMonitor.Configuration;

/// <summary>Lists (separated by ';') that narrow which files and callers count.</summary>
public sealed class FiltersType
{
    [XmlAttribute("FileExtensions")]
    public string FileExtensions { get; set; } = string.Empty;

    [XmlAttribute("FileNames")]
    public string FileNames { get; set; } = string.Empty;

    [XmlAttribute("FileNameContains")]
    public string FileNameContains { get; set; } = string.Empty;

    [XmlAttribute("PathContains")]
    public string PathContains { get; set; } = string.Empty;

    [XmlAttribute("ParentProcesses")]
    public string ParentProcesses { get; set; } = string.Empty;

    [XmlAttribute("AllowReadOfNonExistentFileExtensions")]
    public string AllowReadOfNonExistentFileExtensions { get; set; } = string.Empty;
}
