/*
 * Holds one string key and its value, copied to and from the tip KeyValueProperty without
 * conversion; LockStatus uses the internal constructor for exception properties.
 */
using System.Runtime.Serialization;
using tip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

namespace Melvitia.Server.Services.DesktopConnectorService.v4.DataContracts
{
    [DataContract(Namespace = "http://schemas.example/ws/DesktopConnectorService/v4")] 
    public class KeyValueProperty
    {
        /// <summary>
        /// Returns a new tip object on each call.
        /// </summary>
        public tip::KeyValueProperty ToTip()
        {
            return new tip::KeyValueProperty()
            {
                Key = Key,
                Value = Value
            };
        }

        public KeyValueProperty()
        {

        }

        /// <summary>
        /// There is no null check on prop.
        /// </summary>
        internal KeyValueProperty(tip::KeyValueProperty prop)
        {
            Key = prop.Key;
            Value = prop.Value;
        }

        [DataMember]
        public string Key { get; set; }

        [DataMember]
        public string Value { get; set; }
    }

}
