/*
 * Exposes the project subscription limit from the internal vtip.DesktopConnectorInfo as a v7 data
 * contract. The source is checked with Check.IsNotNull before its single value is copied.
 */
namespace Melvitia.Server.Services.DesktopConnectorService.v7.DataContracts
{
    using System.Runtime.Serialization;

    using Autodesk.Extensions;

    using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

    using vtip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;


    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v7")]
    internal class DesktopConnectorInfo
    {
        internal DesktopConnectorInfo(vtip.DataContracts.DesktopConnectorInfo vtipDesktopConnectorInfo)
        {
            Check.IsNotNull(vtipDesktopConnectorInfo, "vtipDesktopConnectorInfo");
            // The limit is copied as it is, with no range check.
            this.ProjectSubscriptionLimit = vtipDesktopConnectorInfo.ProjectSubscriptionLimit;
        }

        [DataMember]
        public int ProjectSubscriptionLimit { get; private set; }
    }
}
