/*
 * Names the storage systems, including NONE among its four members.
 */
namespace Autodesk.HttpClient.L2FS.Responses.Entities
{
    public enum StorageSystem
    {
        OSS,
        S3,
        NONE,
        Ezims
    }
}
