using callback.ShellBoost.Core.WindowsPropertySystem;

namespace Melvitia.VirtualFileSystem.Shell
{
    /// <summary>Reads a property of a path from the shell's property system.</summary>
    internal interface INativeShellPropertyReader
    {
        bool TryGetPathProperty(string path, PropertyKey property, out object value);
    }
}
