// Stand-in for the identity SDK's managed wrapper (Autodesk.IDSDK): the sign-in environments.
namespace Autodesk.IDSDK
{
    public enum idsdk_server
    {
        idsdk_server_production,
        idsdk_server_staging,
    }
}
