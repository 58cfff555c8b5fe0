/*
 * Separate options type for the ACC Docs client, adding nothing to its base.
 */
using Autodesk.HttpClient.Common.ServiceConfiguration;

namespace Autodesk.HttpClient.ACCDocs;

public sealed class AccDocsThreeLeggedServiceConfiguration : ThreeLeggedServiceConfiguration
{
}
