/*
 * Request bag pairing an Impersonation with the comment id whose item is wanted.
 */
namespace Autodesk.A360.Client.Entities
{
    public class GetCommentItemRequest
    {
        public Impersonation Impersonation { get; set; }

        public string CommentId { get; set; }
    }
}
