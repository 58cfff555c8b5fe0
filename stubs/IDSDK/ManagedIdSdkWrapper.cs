// Stand-in for the identity SDK's managed wrapper (Autodesk.IDSDK): status helpers.
namespace Autodesk.IDSDK
{
    public static class ManagedIdSdkWrapper
    {
        public static bool IsIdentityManagerStarting(idsdk_status_code statusCode)
        {
            return statusCode == idsdk_status_code.IDSDK_ERROR_IDENTITY_MANAGER_STARTING;
        }
    }
}
