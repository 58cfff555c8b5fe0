namespace Autodesk.Http.DevPortal
{
    /// <summary>
    /// OAuth2 settings of a client's pipeline; a client signed by a custom signer has none.
    /// </summary>
    public sealed class PipelineOptions
    {
    }
}
