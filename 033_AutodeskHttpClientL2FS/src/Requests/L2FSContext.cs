/*
 * Record pairing a collection id with a file system id. Two contexts with equal ids compare equal,
 * and the init setters allow copies made with "with".
 */
namespace Autodesk.HttpClient.L2FS.Requests
{
    public record L2FSContext: IL2FSContext
    {
        public L2FSContext(string CollectionId, string FileSystemId)
        {
            this.CollectionId = CollectionId;
            this.FileSystemId = FileSystemId;
        }

       public string CollectionId {get;init;}

       public string FileSystemId {get;init;}
    }
}
