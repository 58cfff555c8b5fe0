using System.Runtime.Serialization;

namespace Melvitia.Server.Services.DesktopConnectorService.v5.DataContracts
{
    /// <summary>
    /// Only Async means work continues after the call returns; Success and Failure are final.
    /// </summary>
    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v5")]
    internal enum CommandStatus
    {
        /// <summary>
        /// Command has finished synchronously.
        /// </summary>
        [EnumMember]
        Success = 0,

        /// <summary>
        /// Command has finished synchronously and failed.
        /// </summary>
        [EnumMember]
        Failure = 1,

        /// <summary>
        /// Command execution continues asynchronously.
        /// </summary>
        [EnumMember]
        Async = 2
    }
}
