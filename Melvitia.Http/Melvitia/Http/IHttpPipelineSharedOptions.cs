namespace Melvitia.Http;

/// <summary>
/// Marks the options of a client that is set up through the common HTTP pipeline; its settings are
/// those of <see cref="IHttpPipelineThreeLeggedOptions"/>.
/// </summary>
public interface IHttpPipelineSharedOptions
{
}
