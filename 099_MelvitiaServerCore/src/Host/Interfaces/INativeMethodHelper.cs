namespace Melvitia.Server.Core.Host.Interfaces
{
    public interface INativeMethodHelper
    {
        string AssociatedExecutableForExtension(string extension);
    }
}
