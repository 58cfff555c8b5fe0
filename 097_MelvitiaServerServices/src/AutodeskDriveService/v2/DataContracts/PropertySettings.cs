/*
 * Carries a thumbnail size over the v2 contract. ToTip copies it into a new vtip.PropertySettings.
 */
namespace Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts
{
    using vtip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://schemas.example/ws/DriveService/v2")]
    class PropertySettings
    {
        public vtip.PropertySettings ToTip()
        {
            return new Melvitia.Server.Core.Service.DesktopConnectorService.vtip.PropertySettings()
            {
                ThumbnailSize = this.ThumbnailSize
            };
        }

        /// <summary>
        /// Reads as 0 when no value is set. No range check is done here, so any int, including a
        /// negative one, is passed on.
        /// </summary>
        [DataMember]
        public int ThumbnailSize { get; internal set; }
    }
}
