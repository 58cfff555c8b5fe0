namespace Autodesk.Http.DevPortal
{
    public interface IOAuth2ClientFactory<out TClient>
    {
        TClient Create(ClientDefaultsOptions options);
    }
}
