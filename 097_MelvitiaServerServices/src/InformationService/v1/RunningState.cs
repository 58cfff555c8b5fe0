using System.Runtime.Serialization;

namespace Melvitia.Server.Services.InformationService.v1
{
    /// <summary>
    /// What Discover reports about updates; the clients' proxies (044, 063) read it under this
    /// contract name and namespace.
    /// </summary>
    [DataContract(Name = "RunningState", Namespace = "http://schemas.autodesk.com/ws/AutodeskDriveInformationService/v1")]
    public enum RunningState
    {
        [EnumMember]
        Running = 0,

        [EnumMember]
        OptionalUpdate = 1,

        [EnumMember]
        ForcedUpdate = 2
    }
}
