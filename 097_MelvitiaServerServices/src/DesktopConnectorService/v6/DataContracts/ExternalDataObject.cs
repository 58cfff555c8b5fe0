/*
 * Holds a file name and its data as two settable strings, and ToTip copies them into a new vtip
 * ExternalDataObject.
 */
using System.Runtime.Serialization;

namespace Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts
{
    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v6")]
    internal class ExternalDataObject
    {
        [DataMember]
        public string FileName { get; set; }

        [DataMember]
        public string Data { get; set; }

        /// <summary>
        /// Copies both strings as they are, including null values.
        /// </summary>
        public global::Melvitia.Server.Core.Service.DesktopConnectorService.vtip.ExternalDataObject ToTip()
        {
            return new global::Melvitia.Server.Core.Service.DesktopConnectorService.vtip.ExternalDataObject
            {
                FileName = this.FileName,
                Data = this.Data
            };
        }
    }
}
