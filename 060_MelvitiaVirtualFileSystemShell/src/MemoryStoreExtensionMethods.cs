/*
 * Fills a ShellBoost in-memory property store with the list of status-icon columns and with
 * per-item values for storage provider state and lock state.
 */
#nullable enable
namespace Melvitia.VirtualFileSystem.Shell
{
    using callback.ShellBoost.Core.WindowsPropertySystem;

    using Melvitia.VirtualFileSystem.Shell.ShellProperties;

    internal static class MemoryStoreExtensionMethods
    {
        private const string LockStateIconProperty = "DesktopConnector.Core.LockStateIconEnum";

        public static void AddHeaders(this MemoryPropertyStore ms)
        {
            string[] icons = { System.StorageProviderState.CanonicalName, LockStateIconProperty };
            // Produces "prop:" followed by the two names joined with ";", with the storage
            // provider state's canonical name first and the lock icon property second.
            ms.SetValue(System.PropList.StatusIcons, "prop:" + string.Join(";", icons));
            ms.SetValue(System.PropList.StatusIconsDisplayFlag, 2u);
        }

        public static void AddStateForItem(this MemoryPropertyStore ms, INativeShellPropertyReader propertyReader, string path)
        {
            // The state is written only when the reader succeeds and returns a non-null value;
            // otherwise the store is left as it was.
            if (propertyReader.TryGetPathProperty(path, System.StorageProviderState, out var stateValue))
            {
                if (stateValue != null)
                {
                    ms.SetValue(System.StorageProviderState, (uint)stateValue);
                }
            }
        }

        public static void AddLockIconValue(this MemoryPropertyStore ms, VfsShellItem item)
        {
            // Looks the lock icon property up by the same name listed in AddHeaders, so the value
            // fills that column.
            var propertyDescription = PropertySystem.GetPropertyDescription(LockStateIconProperty, true);
            ms.SetValue(propertyDescription, (uint)item.Info.FileLockInformation.LockStatus);
        }
    }
}
