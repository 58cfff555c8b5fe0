using System;

namespace Melvitia.RemoteFileSystem.AccDocs
{
    /// <summary>
    /// The file sync service address, as the host program configures it.
    /// </summary>
    public interface IAccDocsExternalConfiguration
    {
        Uri BasePath { get; }
    }
}
