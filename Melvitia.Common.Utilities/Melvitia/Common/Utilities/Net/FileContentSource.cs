namespace Melvitia.Common.Utilities.Net;

/// <summary>Where delivered file content came from.</summary>
public enum FileContentSource
{
    None,
    Download,
    FallbackCache,
    InstalledFile
}
