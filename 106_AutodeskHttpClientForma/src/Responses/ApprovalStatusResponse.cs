namespace Autodesk.HttpClient.Forma.Responses;

/// <summary>
/// Implementation of <see cref="IApprovalStatusResponse"/> for deserialization.
/// </summary>
public sealed class ApprovalStatusResponse : IApprovalStatusResponse
{
    /// <inheritdoc/>
    public string Id { get; set; }

    /// <inheritdoc/>
    public string Label { get; set; }

    /// <inheritdoc/>
    public string Value { get; set; }

    /// <inheritdoc/>
    public string LabelLocId { get; set; }

    /// <inheritdoc/>
    public string IconValue { get; set; }

    /// <inheritdoc/>
    public bool BuildIn { get; set; }

    /// <inheritdoc/>
    public string ApproverUserId { get; set; }

    /// <inheritdoc/>
    public string ApproverUserName { get; set; }
}
