/*
 * Request bag holding an Impersonation and the folder id whose project is wanted.
 */
namespace Autodesk.A360.Client.Entities
{
    public class GetFolderProjectRequest
    {
        public Impersonation Impersonation { get; set; }

        public string FolderId { get; set; }
    }
}
