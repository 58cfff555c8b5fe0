/*
 * Carries a hub, project and WIP urn triple over the v7 contract, plus the result of looking up an
 * item by that triple. ForgeId maps to its vtip counterpart through ToTip, while
 * ForgeIdToItemResult copies in the opposite direction.
 */
namespace Melvitia.Server.Services.DesktopConnectorService.v7.DataContracts
{
    using System.Runtime.Serialization;

    using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v7")]
    public class ForgeId
    {
        public ForgeId(string hubId, string projectId, string wipUrn)
        {
            this.HubID = hubId;
            this.ProjectId = projectId;
            this.WipUrn = wipUrn;
        }

        [DataMember]
        public string HubID { get; private set; }

        [DataMember]
        public string ProjectId { get; private set; }

        [DataMember]
        public string WipUrn { get; private set; }

        public Core.Service.DesktopConnectorService.vtip.ForgeId ToTip()
        {
            return new Core.Service.DesktopConnectorService.vtip.ForgeId(this.HubID, this.ProjectId, this.WipUrn);
        }
    }

    /// <summary>
    /// No Namespace is given, so the serializer uses its default namespace derived from the CLR
    /// namespace, not the v7 schema namespace that the other contracts use.
    /// </summary>
    [DataContract]
    internal class ForgeIdToItemResult
    {
        internal ForgeIdToItemResult(Core.Service.DesktopConnectorService.vtip.ForgeIdToItemResult source)
        {
            this.ItemResult = source.ItemResult;
            // source.Id is dereferenced without a check, so a result without an id throws
            // NullReferenceException here.
            this.Id = new ForgeId(source.Id.HubID, source.Id.ProjectId, source.Id.WipUrn);
            // A missing item stays null instead of reaching the Item constructor, which would
            // throw.
            this.Item = source.Item != null ? new Item(source.Item) : null;
        }

        [DataMember]
        public Result ItemResult { get; internal set; }

        [DataMember]
        public ForgeId Id { get; internal set; }

        [DataMember]
        public Item Item { get; internal set; }
    }
}
