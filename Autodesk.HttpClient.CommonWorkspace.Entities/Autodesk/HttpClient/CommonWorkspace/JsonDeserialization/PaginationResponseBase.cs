using Autodesk.HttpClient.CommonWorkspace.JsonDeserialization.Entities;

namespace Autodesk.HttpClient.CommonWorkspace.JsonDeserialization
{
    /// <summary>
    /// One page of a list answer.
    /// </summary>
    public abstract class PaginationResponseBase
    {
        public PaginationInfo Pagination { get; set; } = new PaginationInfo();
    }
}
