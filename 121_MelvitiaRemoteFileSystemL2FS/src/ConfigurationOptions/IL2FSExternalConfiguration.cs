namespace Melvitia.RemoteFileSystem.L2FS.ConfigurationOptions
{
    using System;

    /// <summary>
    /// The L2FS service address, as the host program configures it.
    /// </summary>
    public interface IL2FSExternalConfiguration
    {
        Uri L2FSBasePath { get; }
    }
}
