/*
 * A key and value string pair that is built empty or copied from its vtip counterpart, and
 * converted back with ToTip.
 */
using System.Runtime.Serialization;

namespace Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts
{
    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v6")]
    public class KeyValueProperty
    {
        [DataMember]
        public string Key { get; set; }

        [DataMember]
        public string Value { get; set; }

        public KeyValueProperty()
        {
        }

        /// <summary>
        /// Reads the argument directly, so a null prop throws NullReferenceException. LockStatus
        /// skips a null array but not null elements.
        /// </summary>
        internal KeyValueProperty(global::Melvitia.Server.Core.Service.DesktopConnectorService.vtip.KeyValueProperty prop)
        {
            this.Key = prop.Key;
            this.Value = prop.Value;
        }

        public global::Melvitia.Server.Core.Service.DesktopConnectorService.vtip.KeyValueProperty ToTip()
        {
            return new global::Melvitia.Server.Core.Service.DesktopConnectorService.vtip.KeyValueProperty
            {
                Key = this.Key,
                Value = this.Value
            };
        }
    }
}
