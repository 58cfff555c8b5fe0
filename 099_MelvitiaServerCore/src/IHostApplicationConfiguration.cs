namespace Melvitia.Server.Core
{
    /// <summary>
    /// An interface for the HostApplicationConfiguration.
    /// </summary>
    public interface IHostApplicationConfiguration
    {
        /// <summary>
        /// Gets the detected StartType for the IServer.
        /// </summary>
        StartType StartType { get; }
    }
}
