/*
 * Read-only view of a document record that adds reservation, deletion, folder and tip-version
 * details to the shared IResponse metadata.
 */
using System;

namespace Melvitia.RemoteFileSystem.AccDocs.FileSync.Models
{
    internal interface IDocumentResponse : IResponse
    {
        bool Reserved { get; }
        string Action { get; }
        string CreatedBy { get; }
        string DeletedAt { get; }
        string DeletedBy { get; }
        string DeletedByName { get; }
        string Description { get; }
        string EntityType { get; }
        string ParentFolderUrn { get; }
        string ReservedAt { get; }
        string ReservedBy { get; }
        string ReservedByName { get; }
        string TipVersionUrn { get; }
        string UpdatedBy { get; }
        /// <summary>
        /// DocumentResponse backs this with its concrete version property, so this is null whenever
        /// that property is null.
        /// </summary>
        IDocumentVersionResponse IncludedVersion { get; }
    }
}
