/*
 * Public permission levels, with None placed before Browse through Delete.
 */
namespace Autodesk.HttpClient.L2FS.Responses.Entities
{
    public enum PermissionType
    {
        None,
        Browse,
        View,
        Read,
        Write,
        Delete
    }
}
