/*
 * Carries a file name and a string of data over the v7 contract and maps them onto
 * vtip.ExternalDataObject.
 */
namespace Melvitia.Server.Services.DesktopConnectorService.v7.DataContracts
{
    using System.Runtime.Serialization;

    using Autodesk.Extensions;

    using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

    using vtip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;


    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v7")]
    internal class ExternalDataObject
    {
        /// <summary>
        /// Copies both properties as they are, nulls included, into a new internal object; nothing
        /// is validated or converted.
        /// </summary>
        public vtip.ExternalDataObject ToTip()
        {
            return new vtip.ExternalDataObject()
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
