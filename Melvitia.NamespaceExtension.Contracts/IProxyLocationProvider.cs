using Autodesk.Common.IO;

namespace Melvitia.NamespaceExtension.Contracts
{
    /// <summary>Where the native shell proxies of the drive are.</summary>
    public interface IProxyLocationProvider
    {
        FilePath X64ExtensionLocation { get; }

        FilePath X86ExtensionLocation { get; }
    }
}
