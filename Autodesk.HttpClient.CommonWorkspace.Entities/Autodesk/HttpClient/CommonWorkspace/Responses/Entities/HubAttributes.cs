using System;

namespace Autodesk.HttpClient.CommonWorkspace.Responses.Entities
{
    public class HubAttributes
    {
        public string Id { get; set; } = string.Empty;

        public string? HubName { get; set; }

        public Uri? HubUrl { get; set; }

        public string? Source { get; set; }

        public string? SourceId { get; set; }
    }
}
