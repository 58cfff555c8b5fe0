/*
 * Holds only an array of bucket permission entries.
 */
namespace Autodesk.Data.Model.Response
{
    public class GrantBucketAccessResponse
    {
        public ServiceAccessObject[] permissions;
    }
}
