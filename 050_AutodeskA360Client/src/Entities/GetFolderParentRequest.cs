/*
 * Request bag holding an Impersonation and the folder id whose parent is wanted.
 */
namespace Autodesk.A360.Client.Entities
{
    public class GetFolderParentRequest
    {
        public Impersonation Impersonation { get; set; }

        public string FolderId { get; set; }
    }
}
