// Stand-in for the identity SDK's managed wrapper (Autodesk.IDSDK): status codes of its calls.
namespace Autodesk.IDSDK
{
    public enum idsdk_status_code : uint
    {
        IDSDK_SUCCESS = 0,
        IDSDK_ERROR_NOT_INITIALIZED = 2,
        IDSDK_ERROR_INVALID_ARGUMENT = 3,
        IDSDK_ERROR_NOT_LOGGED_IN = 4,
        IDSDK_ERROR_IDENTITY_MANAGER_STARTING = 5,
    }
}
