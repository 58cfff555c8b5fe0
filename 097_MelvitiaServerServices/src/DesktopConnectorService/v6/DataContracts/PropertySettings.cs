/*
 * Carries a single ThumbnailSize and copies it into a new vtip PropertySettings through ToTip.
 */
using System.Runtime.Serialization;

namespace Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts
{
    [DataContract(Namespace = "http://schemas.vendor.example/ws/DesktopConnectorService/v6")]
    internal class PropertySettings
    {
        public Core.Service.DesktopConnectorService.vtip.PropertySettings ToTip()
        {
            return new Core.Service.DesktopConnectorService.vtip.PropertySettings
            {
                ThumbnailSize = ThumbnailSize,
            };
        }

        /// <summary>
        /// The internal setter limits assignment to this assembly.
        /// </summary>
        [DataMember]
        public int ThumbnailSize { get; internal set; }
    }
}
