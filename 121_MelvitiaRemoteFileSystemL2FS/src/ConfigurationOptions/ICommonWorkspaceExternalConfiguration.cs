namespace Melvitia.RemoteFileSystem.L2FS.ConfigurationOptions
{
    using System;

    /// <summary>
    /// The CommonWorkspace service address, as the host program configures it.
    /// </summary>
    public interface ICommonWorkspaceExternalConfiguration
    {
        Uri CommonWorkspaceBasePath { get; }
    }
}
