/*
 * Empty subclass whose own type keys IOptions for the Common Workspace client.
 */
using Autodesk.HttpClient.Common.ServiceConfiguration;

namespace Autodesk.HttpClient.CommonWorkspace
{
    public sealed class CommonWorkspaceThreeLeggedServiceConfiguration : ThreeLeggedServiceConfiguration
    {
    }
}
