using Autodesk.Common.IO;
using callback.ShellBoost.Core.WindowsPropertySystem;

namespace Melvitia.VirtualFileSystem.Shell
{
    /// <summary>Property values the drive computes for its items; false leaves the value to the item.</summary>
    internal interface IPropertyValueProvider
    {
        bool TryGetPropertyValue(PropertyKey key, out object value, FileSystemPath itemPath, VfsShellItem item);
    }
}
