namespace Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts
{
    using vtip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
    using System.Runtime.Serialization;

    /// <summary>
    /// Provides the context with which a method on a provider will be executed for the service contract
    /// </summary>
    [DataContract(Namespace = "http://schemas.example/ws/DriveService/v2")]
    class ExecutionContext
    {
        /// <summary>
        /// Zero when the client supplies no parent window.
        /// </summary>
        [DataMember]
        public nint ParentWindowHandle { get; internal set; }

        public vtip.ExecutionContext ToTip()
        {
            return new vtip.ExecutionContext(this.ParentWindowHandle);
        }
    }
}
