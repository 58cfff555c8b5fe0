/*
 * Supplies values for two shell properties, the storage-provider UI status and the SFGAO attribute
 * flags, by sending each request to the matching generator; any other key is reported as
 * unhandled.
 */
using Autodesk.Extensions;
using callback.ShellBoost.Core.WindowsPropertySystem;

namespace Melvitia.VirtualFileSystem.Shell.ShellProperties
{
    internal class PropertyValueProvider : IPropertyValueProvider
    {
        private readonly IStatusPropertyValueGenerator _statusValueGenerator;
        private readonly ISfgaoPropertyValueGenerator _sfgaoPropertyValueGenerator;

        public PropertyValueProvider(IStatusPropertyValueGenerator statusValueGenerator, ISfgaoPropertyValueGenerator sfgaoPropertyValueGenerator)
        {
            Check.IsNotNull(statusValueGenerator, nameof(statusValueGenerator));
            Check.IsNotNull(sfgaoPropertyValueGenerator, nameof(sfgaoPropertyValueGenerator));
            _statusValueGenerator = statusValueGenerator;
            _sfgaoPropertyValueGenerator = sfgaoPropertyValueGenerator;
        }

        /// <summary>
        /// Returns true with a value for the two handled keys, and false with a boxed 0 for every
        /// other key. For the status key, a null item or a folder item gets a value built from the
        /// path alone, while a file gets one built from the item and the path.
        /// </summary>
        public bool TryGetPropertyValue(PropertyKey key, out object value, Autodesk.Common.IO.FileSystemPath itemPath, VfsShellItem item)
        {
            if (key == callback.ShellBoost.Core.WindowsPropertySystem.System.StorageProviderUIStatus)
            {
                if (item == null || item.Info.IsFolder) // If we're working with a root node, there will be no VfsShellItem
                {
                    value = _statusValueGenerator.GenerateForFolder(itemPath);
                    return true;
                }
                else
                {
                    value = _statusValueGenerator.GenerateForFile(item, itemPath);
                    return true;
                }
            }
            else if (key == callback.ShellBoost.Core.WindowsPropertySystem.System.SFGAOFlags)
            {
                // A null item passes null info, which the generator treats as a folder.
                value = _sfgaoPropertyValueGenerator.GetForItem(item?.Info);
                return true;
            }

            value = 0;
            return false;
        }
    }
}
