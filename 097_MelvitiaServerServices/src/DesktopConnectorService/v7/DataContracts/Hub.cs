using VtipHub = Melvitia.Server.Core.Service.DesktopConnectorService.vtip.Hub;

namespace Melvitia.Server.Services.DesktopConnectorService.v7.DataContracts
{
    using System.Runtime.Serialization;

    using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;


    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v7")]
    public class Hub
    {
        /// <summary>
        /// A missing item id stays null rather than throwing in the ItemId constructor.
        /// </summary>
        internal Hub(VtipHub response)
        {
            this.Name = response.Name;
            this.CommonWorkspaceId = response.CommonWorkspaceId;
            this.ItemId = response.ItemId != null ? new ItemId(response.ItemId) : null;
            this.SourceId = response.SourceId;
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the common workspace identifier.
        /// </summary>
        [DataMember]
        public string CommonWorkspaceId { get; set; }

        /// <summary>
        /// Gets or sets the item identifier.
        /// </summary>
        [DataMember]
        public ItemId ItemId { get; set; }

        /// <summary>
        /// Gets or sets the source identifier.
        /// </summary>
        [DataMember]
        public string SourceId { get; set; }
    }
}
