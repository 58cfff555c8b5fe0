namespace Melvitia.NamespaceExtension.Contracts
{
    public interface IVfsShellItemCache
    {
    }
}
