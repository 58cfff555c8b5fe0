using Autodesk.Common.IO;

namespace Melvitia.NamespaceExtension.Contracts
{
    /// <summary>What a drive's namespace extension is registered with.</summary>
    public interface INseOptions
    {
        string Name { get; }

        FilePath IconPath { get; }

        FolderPath WorkspaceLocation { get; }
    }
}
