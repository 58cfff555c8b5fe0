using System;
using System.Runtime.Serialization;

namespace Melvitia.Server.Services.DesktopConnectorService.v3.DataContracts
{
/// <summary>
/// Common state passed to user commands included in all command-specific context objects passed to commands.
/// </summary>
[DataContract(Namespace = "http://schemas.example/ws/DesktopConnectorService/v3")]
internal class ExecutionContext
{
    /// <summary>
    /// The window handle of the explorer or network place manager.
    /// </summary>
    [DataMember]
    public IntPtr ParentWindowHandle { get; internal set; }
}

}
