namespace Autodesk.HttpClient.Forma.Requests
{
    /// <summary>
    /// Represents the request to retrieve all document naming standards in a project.
    /// </summary>
    public record GetProjectNamingStandardsRequest
    {
        /// <summary>
        /// Out-of-range paging values are clamped rather than rejected. For example, Limit 0
        /// becomes 1, Limit 200 becomes 50 and Offset -5 becomes 0.
        /// </summary>
        public GetProjectNamingStandardsRequest(string ProjectId, int Limit = 50, int Offset = 0)
        {
            this.ProjectId = ProjectId;
            this.Limit = NormalizeLimit(Limit);
            this.Offset = NormalizeOffset(Offset);
        }

        /// <summary>
        /// Gets or initializes the project ID.
        /// </summary>
        public string ProjectId { get; init; }

        /// <summary>
        /// Gets or initializes the maximum number of results to return. Default value is 50.
        /// </summary>
        public int Limit { get; init; }

        /// <summary>
        /// Gets or initializes the offset from the beginning of the requested resource. Default value is 0 and minimum value is 0.
        /// </summary>
        public int Offset { get; init; }

        /// <summary>
        /// Keeps Limit within 1 to 50 inclusive.
        /// </summary>
        private static int NormalizeLimit(int limit)
        {
            if (limit < 1)
                return 1;
            if (limit > 50)
                return 50;
            return limit;
        }

        /// <summary>
        /// Negative offsets become 0; any positive offset is kept unchanged.
        /// </summary>
        private static int NormalizeOffset(int offset)
        {
            return offset < 0 ? 0 : offset;
        }
    }
}
