/*
 * Mutable model of a document version's approval status. DocumentVersionResponse holds one and
 * returns it unchanged when read through the IApprovalStatusResponse interface.
 */
using Autodesk.HttpClient.ACCDocs;

namespace Autodesk.HttpClient.ACCDocs.Responses;

public sealed class ApprovalStatusResponse : IApprovalStatusResponse
{
    public string Id { get; set; }
    public string Label { get; set; }
    public string Value { get; set; }
    public string LabelLocId { get; set; }
    public string IconValue { get; set; }
    public bool BuildIn { get; set; }
    public string ApproverUserId { get; set; }
    public string ApproverUserName { get; set; }
}
