using Autodesk.HttpClient.CommonWorkspace.Responses.Entities;
using Melvitia.RemoteFileSystem.Contracts;
using System;

namespace Melvitia.RemoteFileSystem.Common
{
    /// <summary>
    /// Represents a wrapper for the project attributes.
    /// </summary>
    internal sealed class ProjectAttributesWrapper(ProjectAttributes projectAttributes, string driveType) : IProject
    {
        /// <summary>
        /// The ID is wrapped once at construction, so every read returns the same ProjectId
        /// instance.
        /// </summary>
        public ProjectId Id { get; } = new ProjectId(projectAttributes.Id);

        /// <summary>
        /// Gets the URN of the hub.
        /// </summary>
        public string HubUrn => projectAttributes.HubUrn;

        /// <summary>
        /// Gets the name of the hub.
        /// </summary>
        public string HubName => projectAttributes.HubName;

        /// <summary>
        /// Gets the name of the project.
        /// </summary>
        public string ProjectName => projectAttributes.ProjectName;

        /// <summary>
        /// Gets the URL of the project.
        /// </summary>
        public Uri Url => projectAttributes.Url;

        /// <summary>
        /// Gets the creation date of the project.
        /// </summary>
        public DateTimeOffset CreationDate => projectAttributes.CreationDate;

        /// <summary>
        /// Gets the drive type of the project.
        /// </summary>
        public string DriveType => driveType;

        /// <summary>
        /// Gets whether or not the project is archived.
        /// </summary>
        public bool Archived => projectAttributes.Archived;

        /// <summary>
        /// Gets the source id of the project.
        /// </summary>
        public string SourceId => projectAttributes.SourceId;

        /// <inheritdoc/>
        public string GetL2FSUrlReference() => projectAttributes.GetL2FSUrlReference();
    }
}
