namespace Autodesk.HttpClient.CommonWorkspace.Responses.Entities
{
    public sealed class GetProjectResponse
    {
        public GetProjectResponse(JsonDeserialization.GetProjectResponse response)
        {
            Project = response;
        }

        public ProjectAttributes Project { get; }
    }
}
