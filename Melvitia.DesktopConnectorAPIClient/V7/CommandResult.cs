using System.Runtime.Serialization;

namespace Melvitia.DesktopConnectorAPIClient.V7
{
    /// <summary>What running a command changed; the client reads none of it.</summary>
    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v7")]
    internal sealed class CommandResult
    {
    }
}
