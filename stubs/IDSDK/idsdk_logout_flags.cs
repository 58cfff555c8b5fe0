// Stand-in for the identity SDK's managed wrapper (Autodesk.IDSDK): what a sign-out clears.
namespace Autodesk.IDSDK
{
    public enum idsdk_logout_flags
    {
        idsdk_logout_flag_none = 0,
        idsdk_logout_flag_sso_cache = 1,
    }
}
