/*
 * Holds a file name and a string of data, both settable by callers and by the serializer, and
 * copies them unchanged into a new tip ExternalDataObject.
 */
using System.Runtime.Serialization;
using tip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

namespace Melvitia.Server.Services.DesktopConnectorService.v4.DataContracts
{
    [DataContract(Namespace = "http://schemas.example/ws/DesktopConnectorService/v4")]
    class ExternalDataObject
    {
        public tip::ExternalDataObject ToTip()
        {
            return new tip::ExternalDataObject
            {
                FileName = this.FileName,
                Data = this.Data
            };
        }

        [DataMember]
        public string FileName { get; set; }

        [DataMember]
        public string Data { get; set; }
    }
}
