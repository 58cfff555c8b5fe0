/*
 * Request bag holding an Impersonation and the folder id whose contents are listed.
 */
namespace Autodesk.A360.Client.Entities
{
    public class GetFolderContentsRequest
    {
        public Impersonation Impersonation { get; set; }

        public string FolderId { get; set; }
    }
}
