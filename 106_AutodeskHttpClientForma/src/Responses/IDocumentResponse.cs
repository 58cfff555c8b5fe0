namespace Autodesk.HttpClient.Forma.Responses;

/// <summary>
/// Document data read from responses. Members marked nullable may be missing, for example DeletedAt
/// on a file that has not been deleted.
/// </summary>
public interface IDocumentResponse: IResponse
{
    /// <summary>
    /// Specifies whether a file has been reserved up to this point.
    /// </summary>
    bool Reserved { get; }

    /// <summary>
    /// Specifies the action that must be applied.
    /// </summary>
    string? Action { get; }

    /// <summary>
    /// The unique ID of user that created the file.
    /// </summary>
    string CreatedBy { get; }

    /// <summary>
    /// A timestamp value as to when a file has been deleted.
    /// </summary>
    string? DeletedAt { get; }

    /// <summary>
    /// The unique ID of user who deleted the file.
    /// </summary>
    string? DeletedBy { get; }

    /// <summary>
    /// Specifies the name of user who deleted the file.
    /// </summary>
    string? DeletedByName { get; }

    /// <summary>
    /// Specifies the description of the file.
    /// </summary>
    string? Description { get; }

    /// <summary>
    /// Specifies the entity type.
    /// </summary>
    string? EntityType { get; }

    /// <summary>
    /// Specifies the unique ID of the file's parent folder.
    /// </summary>
    string ParentFolderUrn { get; }

    /// <summary>
    /// A timestamp value as to when a file has been reserved.
    /// </summary>
    string? ReservedAt { get; }

    /// <summary>
    /// The unique ID od a user who reserved a file.
    /// </summary>
    string? ReservedBy { get; }

    /// <summary>
    /// The name of a user who reserved a file.
    /// </summary>
    string? ReservedByName { get; }

    /// <summary>
    /// Specifies the unique ID of the tip version of the file.
    /// </summary>
    string? TipVersionUrn { get; }

    /// <summary>
    /// The unique ID of a user who updated the file.
    /// </summary>
    string? UpdatedBy { get; }

    /// <summary>
    /// May be null when no version is included with the document.
    /// </summary>
    IDocumentVersionResponse? IncludedVersion { get; }
}
