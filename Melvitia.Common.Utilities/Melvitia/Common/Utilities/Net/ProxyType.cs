namespace Melvitia.Common.Utilities.Net;

public enum ProxyType
{
    /// <summary>Connect directly.</summary>
    None,

    /// <summary>Use the system's proxy settings.</summary>
    System,

    /// <summary>Use the proxy at Host and Port.</summary>
    Custom
}
