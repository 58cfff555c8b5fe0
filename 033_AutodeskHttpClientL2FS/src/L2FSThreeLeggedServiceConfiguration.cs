using Autodesk.HttpClient.Common.ServiceConfiguration;

namespace Autodesk.HttpClient.L2FS
{
    /// <summary>
    /// A 3-legged service configuration for the L2FS service.
    /// </summary>
    public sealed class L2FSThreeLeggedServiceConfiguration : ThreeLeggedServiceConfiguration
    {
        /// <summary>True when the client calls as a service account (server to server) rather than as the signed-in user.</summary>
        public bool AdminAccount { get; set; }
    }
}
