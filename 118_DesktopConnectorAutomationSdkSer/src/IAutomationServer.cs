using System.Threading.Tasks;

namespace DesktopConnector.Automation.Sdk.Server;

/// <summary>
/// The automation service's server: started and stopped by the program that hosts it.
/// </summary>
internal interface IAutomationServer
{
    /// <summary>Picks a local port, records it for clients and starts serving.</summary>
    void Start();

    /// <summary>Shuts the server down; does nothing when it isn't running.</summary>
    Task StopAsync();
}
