/*
 * Request bag pairing an Impersonation with the id of one comment.
 */
namespace Autodesk.A360.Client.Entities
{
    public class GetCommentRequest
    {
        public Impersonation Impersonation { get; set; }

        public string CommentId { get; set; }
    }
}
