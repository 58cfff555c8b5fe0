using Autodesk.HttpClient.CommonWorkspace.Responses.Entities;
using Melvitia.RemoteFileSystem.Contracts;
using System;

namespace Melvitia.RemoteFileSystem.Common
{
    /// <summary>
    /// Represents a wrapper for the hub attribute.
    /// </summary>
    internal sealed class HubAttributesWrapper(HubAttributes hubAttributes, string driveType) : IHub
    {
        /// <summary>
        /// Gets the id of the hub.
        /// </summary>
        public string Id => hubAttributes.Id;

        /// <summary>
        /// Gets the name of the hub.
        /// </summary>
        public string HubName => hubAttributes.HubName;

        /// <summary>
        /// Gets the URL of the hub.
        /// </summary>
        public Uri HubUrl => hubAttributes.HubUrl;

        /// <summary>
        /// Gets the drive type of the hub.
        /// </summary>
        public string DriveType => driveType;

        /// <summary>
        /// Gets the source id of the hub.
        /// </summary>
        public string SourceId => hubAttributes.SourceId;
    }
}
