namespace Melvitia.NamespaceExtension.Contracts
{
    public interface INseUninstaller
    {
        void Uninstall();
    }
}
