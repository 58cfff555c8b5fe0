/*
 * Request bag holding an Impersonation and the id of one folder.
 */
namespace Autodesk.A360.Client.Entities
{
    public class GetFolderRequest
    {
        public Impersonation Impersonation { get; set; }

        public string FolderId { get; set; }
    }
}
