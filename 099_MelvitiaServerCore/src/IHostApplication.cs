using System.Diagnostics;

namespace Melvitia.Server.Core
{
    /// <summary>
    /// An interface for HostApplication information.
    /// </summary>
    public interface IHostApplication
    {
        /// <summary>
        /// Gets the FileVersionInfo for the HostApplication.
        /// </summary>
        FileVersionInfo VersionInfo { get; }

        /// <summary>
        /// Gets the update ring.
        /// </summary>
        string Ring { get; }

        /// <summary>
        /// Gets the detected StartType for the IServer.
        /// </summary>
        StartType StartType { get; }
    }
}
