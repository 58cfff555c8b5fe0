using System;

namespace Autodesk.HttpClient.CommonWorkspace.JsonDeserialization.Entities
{
    /// <summary>
    /// The paging block of a list page; NextUrl is absent on the last page.
    /// </summary>
    public sealed class PaginationInfo
    {
        public int Limit { get; set; }

        public int Offset { get; set; }

        public int TotalResults { get; set; }

        public Uri? NextUrl { get; set; }
    }
}
