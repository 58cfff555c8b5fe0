namespace Autodesk.HttpClient.Forma.Responses;

/// <summary>
/// Approval-status data read from responses. Label is localized, while Value keeps the English
/// text.
/// </summary>
public interface IApprovalStatusResponse
{
    /// <summary>
    /// The unique ID for the approval status.
    /// </summary>
    string Id { get; }

    /// <summary>
    /// The localized label for the approval status.
    /// </summary>
    string Label { get; }

    /// <summary>
    /// The English label for the approval status.
    /// </summary>
    string Value { get; }

    /// <summary>
    /// Key that can be used to retrieve a localized label through the localization API.
    /// </summary>
    string LabelLocId { get; }

    /// <summary>
    /// Icon URN representing the approval status.
    /// </summary>
    string IconValue { get; }

    /// <summary>
    /// Determines if an approval status is system defined. Types of approval statuses include: none, received, submitted, omitted, approved, approved with comments, rejected.
    /// </summary>
    bool BuildIn { get; }

    /// <summary>
    /// The unique ID for the user who was assigned to approve the file.
    /// </summary>
    string ApproverUserId { get; }

    /// <summary>
    /// The name of the user who was assigned to approve the file.
    /// </summary>
    string ApproverUserName { get; }
}
