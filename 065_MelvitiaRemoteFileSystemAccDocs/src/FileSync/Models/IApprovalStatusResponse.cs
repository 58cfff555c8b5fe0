/*
 * Read-only view of a document version's approval status, including the approver's identity,
 * exposed by IDocumentVersionResponse.ApprovalStatus.
 */
namespace Melvitia.RemoteFileSystem.AccDocs.FileSync.Models
{
    internal interface IApprovalStatusResponse
    {
        string Id { get; }
        string Label { get; }
        string Value { get; }
        string LabelLocId { get; }
        string IconValue { get; }
        bool BuildIn { get; }
        string ApproverUserId { get; }
        string ApproverUserName { get; }
    }
}
