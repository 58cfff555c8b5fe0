/*
 * Key names for a naming standards request's project ID, limit and offset.
 */
namespace Autodesk.HttpClient.ACCDocs.Requests
{
    internal static class ProjectNamingStandardsRequestConstants
    {
        public const string ProjectId = "project_id";
        public const string Limit = "limit";
        public const string Offset = "offset";
    }
}
