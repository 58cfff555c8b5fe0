using Autodesk.HttpClient.Common.ServiceConfiguration;

namespace Autodesk.HttpClient.Forma;

/// <summary>
/// The Forma three-legged service configuration.
/// </summary>
public sealed class FormaThreeLeggedServiceConfiguration : ThreeLeggedServiceConfiguration
{
}
