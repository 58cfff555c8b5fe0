namespace Melvitia.Server.Services.DesktopConnectorService.v7.DataContracts
{
    using System.Runtime.Serialization;

    using Autodesk.Extensions;

    using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

    using vtip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;


    /// <summary>
    /// Data Source Capabilities Model for WS.
    /// </summary>
    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v7")]
    public sealed class DataSourceCapabilites
    {
        /// <summary>
        /// Copies only the two flags. The argument must not be null.
        /// </summary>
        internal DataSourceCapabilites(vtip.DataSourceCapabilites capabilites)
        {
            this.Locking = capabilites.Locking;
            this.IsSmartSyncEnabled = capabilites.IsSmartSyncEnabled;
        }

        /// <summary>
        /// Everything off is the value used when the source reports no capabilities.
        /// </summary>
        internal DataSourceCapabilites()
        {
            this.Locking = false;
            this.IsSmartSyncEnabled = false;
        }

        /// <summary>
        /// Gets a value indicating whether the data source supports locking.
        /// </summary>
        [DataMember]
        public bool Locking { get; private set; }

        /// <summary>
        /// Gets a value indicating whether hub supports SmartSync.
        /// </summary>
        [DataMember]
        public bool IsSmartSyncEnabled { get; private set; }
    }
}
