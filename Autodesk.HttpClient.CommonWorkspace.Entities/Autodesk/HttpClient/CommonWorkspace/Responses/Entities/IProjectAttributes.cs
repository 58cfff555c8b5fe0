using System;

namespace Autodesk.HttpClient.CommonWorkspace.Responses.Entities
{
    /// <summary>
    /// What a workspace project says about itself.
    /// </summary>
    public interface IProjectAttributes
    {
        string Id { get; }

        string? ProjectName { get; }

        string? HubUrn { get; }

        Uri? Url { get; }

        DateTimeOffset CreationDate { get; }

        string? SourceId { get; }

        /// <summary>Address of the project's file system in the L2FS service.</summary>
        /// <exception cref="Melvitia.Common.Contracts.FileSystem.Common.MissingL2FSReferenceException">The project has none.</exception>
        string GetL2FSUrlReference();
    }
}
