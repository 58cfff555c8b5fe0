using System.Diagnostics.CodeAnalysis;
using System.Runtime;

#nullable disable

namespace Melvitia.RemoteFileSystem.Common
{
    /// <summary>
    /// Represents a wrapper of a remote file with additional data linking the file to a local file.
    /// </summary>
    public sealed record FileObject
    {
        /// <summary>
        /// Gets the URL to the remote object.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("urn")]
        public string Urn { get; init; }
        /// <summary>
        /// Gets the project ID of the remote project associated with this object.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("projectSourceId")]
        public string ProjectSourceId { get; init; }
    }
}
