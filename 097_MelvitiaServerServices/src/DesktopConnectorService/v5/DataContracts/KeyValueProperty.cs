/*
 * A string key-value pair that converts to and from the internal pair; LockStatus uses the
 * internal-type constructor to carry exception properties.
 */
using System.Runtime.Serialization;
using TipKeyValueProperty = Melvitia.Server.Core.Service.DesktopConnectorService.vtip.KeyValueProperty;

namespace Melvitia.Server.Services.DesktopConnectorService.v5.DataContracts
{
    [DataContract(Namespace = DesktopConnectorService.WebNamespaceUri)]
    public class KeyValueProperty
    {
        public TipKeyValueProperty ToTip()
        {
            return new TipKeyValueProperty
            {
                Key = Key,
                Value = Value
            };
        }

        public KeyValueProperty()
        {
        }

        /// <summary>
        /// Copies both strings; the argument must not be null, as it is dereferenced directly.
        /// </summary>
        internal KeyValueProperty(TipKeyValueProperty prop)
        {
            this.Key = prop.Key;
            this.Value = prop.Value;
        }

        [DataMember]
        public string Key { get; set; }

        [DataMember]
        public string Value { get; set; }
    }
}
