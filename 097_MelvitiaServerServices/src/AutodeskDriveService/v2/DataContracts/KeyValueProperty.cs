namespace Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Provides a key/value relationship for properties.
    /// </summary>
    [DataContract(Namespace = "http://schemas.example/ws/DriveService/v2")]
    public class KeyValueProperty
    {
        /// <summary>
        /// Copies Key and Value into a new vtip.KeyValueProperty through an object initializer.
        /// </summary>
        public Melvitia.Server.Core.Service.DesktopConnectorService.vtip.KeyValueProperty ToTip()
        {
            return new Melvitia.Server.Core.Service.DesktopConnectorService.vtip.KeyValueProperty() { Key = this.Key, Value = this.Value };
        }
        /// <summary>
        /// Neither member is validated, so a null or empty key reaches the vtip side as it is.
        /// </summary>
        [DataMember]
        public string Key { get; set; }
        [DataMember]
        public string Value { get; set; }
    }
}
