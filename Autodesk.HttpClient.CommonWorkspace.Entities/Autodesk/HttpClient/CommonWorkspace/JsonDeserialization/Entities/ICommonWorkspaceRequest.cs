namespace Autodesk.HttpClient.CommonWorkspace.JsonDeserialization.Entities
{
    /// <summary>
    /// What every workspace request sends besides its route: the request id and the test environment header.
    /// </summary>
    public interface ICommonWorkspaceRequest
    {
        string? RequestId { get; }

        string? AppTestEnvironment { get; }
    }
}
