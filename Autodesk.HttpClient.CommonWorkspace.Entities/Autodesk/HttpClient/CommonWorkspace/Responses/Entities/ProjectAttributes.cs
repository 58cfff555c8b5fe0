using System;
using Melvitia.Common.Contracts.FileSystem.Common;

namespace Autodesk.HttpClient.CommonWorkspace.Responses.Entities
{
    public class ProjectAttributes : IProjectAttributes
    {
        public string Id { get; set; } = string.Empty;

        public string? ProjectName { get; set; }

        public string? HubUrn { get; set; }

        public string? HubName { get; set; }

        public Uri? Url { get; set; }

        public DateTimeOffset CreationDate { get; set; }

        public bool Archived { get; set; }

        public string? Source { get; set; }

        public string? SourceId { get; set; }

        public string? SourceRegion { get; set; }

        /// <summary>
        /// Address of the project's file system in the L2FS service, when it has one.
        /// </summary>
        public string? L2FSUrl { get; set; }

        public string GetL2FSUrlReference()
        {
            if (string.IsNullOrEmpty(L2FSUrl))
            {
                throw new MissingL2FSReferenceException($"Project {Id} has no L2FS reference.");
            }

            return L2FSUrl!;
        }
    }
}
