/*
 * Request bag pairing an Impersonation with the comment id whose version is wanted.
 */
namespace Autodesk.A360.Client.Entities
{
    public class GetCommentVersionRequest
    {
        public Impersonation Impersonation { get; set; }

        public string CommentId { get; set; }
    }
}
