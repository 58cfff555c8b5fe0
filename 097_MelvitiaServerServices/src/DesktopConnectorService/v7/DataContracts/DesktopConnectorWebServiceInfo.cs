/*
 * Carries a token and a service endpoint from the internal vtip.DesktopConnectorWebServiceInfo
 * over the v7 contract. Both are copied after a Check.IsNotNull test on the source.
 */
namespace Melvitia.Server.Services.DesktopConnectorService.v7.DataContracts
{
    using System;
    using System.Runtime.Serialization;

    using Autodesk.Extensions;

    using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

    using vtip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;


    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v7")]
    internal class DesktopConnectorWebServiceInfo
    {
        public DesktopConnectorWebServiceInfo(vtip.DataContracts.DesktopConnectorWebServiceInfo vtipDesktopConnectorWebServiceInfo)
        {
            Check.IsNotNull(vtipDesktopConnectorWebServiceInfo, "vtipDesktopConnectorWebServiceInfo");
            this.Token = vtipDesktopConnectorWebServiceInfo.Token;
            // The Uri reference is assigned directly, so a null Endpoint in the source stays null
            // here and the same Uri object is shared.
            this.Endpoint = vtipDesktopConnectorWebServiceInfo.Endpoint;
        }

        [DataMember]
        public string Token { get; private set; }

        [DataMember]
        public Uri Endpoint { get; private set; }
    }
}
