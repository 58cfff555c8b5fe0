/*
 * Exposes the single capability flag of a data source, Locking, copied from the tip type or
 * defaulting to false.
 */
using System.Runtime.Serialization;
using tip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

namespace Melvitia.Server.Services.DesktopConnectorService.v4.DataContracts
{
    [DataContract(Namespace = "http://schemas.example/ws/DesktopConnectorService/v4")]
    public sealed class DataSourceCapabilites
    {
        /// <summary>
        /// The argument is dereferenced without a null check; DataSourceInstance only calls this
        /// with a non-null value.
        /// </summary>
        internal DataSourceCapabilites(tip::DataSourceCapabilites capabilites)
        {
            this.Locking = capabilites.Locking;
        }

        internal DataSourceCapabilites()
        {
            this.Locking = false;
        }

        [DataMember]
        public bool Locking { get; private set; }
    }
}
