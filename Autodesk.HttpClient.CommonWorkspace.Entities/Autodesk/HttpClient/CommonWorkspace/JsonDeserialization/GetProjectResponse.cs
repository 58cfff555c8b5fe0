using Autodesk.HttpClient.CommonWorkspace.Responses.Entities;

namespace Autodesk.HttpClient.CommonWorkspace.JsonDeserialization
{
    /// <summary>
    /// A single project is answered as the project itself.
    /// </summary>
    public sealed class GetProjectResponse : ProjectAttributes
    {
    }
}
