/*
 * Data contracts in the v1 DesktopConnectorService namespace: one carries a web-service token with
 * its endpoint, the other a project subscription limit.
 */
using System;
using System.Runtime.Serialization;
using Autodesk.Extensions;

namespace Melvitia.Server.Core.Service.DesktopConnectorService.vtip.DataContracts
{
    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v1")]
    public sealed class DesktopConnectorWebServiceInfo
    {
        public DesktopConnectorWebServiceInfo(string token, Uri endpoint)
        {
            Check.IsNotNull(token, "token");
            Check.IsNotNull(endpoint, "endpoint");

            Token = token;
            Endpoint = endpoint;
            // Set to local time two hours after construction; for example, an object built at
            // 10:00 expires at 12:00. It has no DataMember attribute, so it is not serialized.
            TokenValidUntil = DateTime.Now.AddHours(2);
        }

        [DataMember]
        public string Token { get; private set; }
        [DataMember]
        public Uri Endpoint { get; private set; }
        public DateTime TokenValidUntil { get; }
    }
    
    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v1")]
    public sealed class DesktopConnectorInfo
    {
        public DesktopConnectorInfo(int projectSubscriptionLimit)
        {
            // Stored as given with no range check, so zero or negative values pass through.
            ProjectSubscriptionLimit = projectSubscriptionLimit;
        }
        
        [DataMember]
        public int ProjectSubscriptionLimit { get; private set; }
    }
}
