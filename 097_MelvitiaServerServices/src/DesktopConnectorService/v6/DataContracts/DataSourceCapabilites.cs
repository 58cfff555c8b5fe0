/*
 * Lists what a data source supports, here only whether it allows locking. The value is copied from
 * the vtip capabilities, or defaults to false.
 */
using System.Runtime.Serialization;

namespace Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts
{
    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v6")]
    public sealed class DataSourceCapabilites
    {
        [DataMember]
        public bool Locking { get; private set; }

        /// <summary>
        /// The argument is read directly, so callers must pass a non-null value; DataSourceInstance
        /// checks for null before calling this.
        /// </summary>
        internal DataSourceCapabilites(global::Melvitia.Server.Core.Service.DesktopConnectorService.vtip.DataSourceCapabilites capabilites)
        {
            this.Locking = capabilites.Locking;
        }

        internal DataSourceCapabilites()
        {
            this.Locking = false;
        }
    }
}
