/*
 * Carries a file name and a string payload over the v2 contract. ToTip copies both into a new
 * vtip.ExternalDataObject, passing null values through unchanged.
 */
namespace Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts
{
    using vtip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://schemas.example/ws/DriveService/v2")]
    class ExternalDataObject
    {
        public vtip.ExternalDataObject ToTip()
        {
            return new vtip.ExternalDataObject() { FileName = this.FileName, Data = this.Data };
        }

        [DataMember]
        public string FileName { get; set; }

        [DataMember]
        public string Data { get; set; }
    }
}
