/*
 * Reads one property of a file-system path by passing the path and key straight to the shell
 * property system and returning its result unchanged.
 */
using callback.ShellBoost.Core.WindowsPropertySystem;

namespace Melvitia.VirtualFileSystem.Shell.ShellProperties
{
    internal sealed class NativeShellPropertyReader : INativeShellPropertyReader
    {
        public bool TryGetPathProperty(string path, PropertyKey property, out object value)
        {
            return PropertySystem.TryGetPathProperty(path, property, out value);
        }
    }
}
