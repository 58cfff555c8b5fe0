/*
 * Parameters for a comment's creator: the caller's impersonation and the comment id.
 */
namespace Autodesk.A360.Client.Entities
{
    public class GetCommentCreatedByRequest
    {
        public Impersonation Impersonation { get; set; }

        public string CommentId { get; set; }
    }
}
