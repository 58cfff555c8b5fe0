using callback.ShellBoost.Core;
using Melvitia.Common.Contracts.FileSystem.Common;
using System;
using Melvitia.Common.Contracts.Currency;
using Melvitia.VirtualFileSystem.Shell.Interfaces;
using Melvitia.FileSystem.Common.Contracts;
using System.Linq.Expressions;
using callback.ShellBoost.Core.WindowsPropertySystem;
using WindowsPropertySystem = callback.ShellBoost.Core.WindowsPropertySystem;

namespace Melvitia.VirtualFileSystem.Shell
{
    internal static class VfsShellItemCommon
    {
        internal static ShellItemId ShellItemIdForItemName(string name) => new StringKeyShellItemId(name);

        /// <summary>
        /// Returns null for any ID that does not decode to a string key, so callers must treat null
        /// as not this folder's item.
        /// </summary>
        internal static string? ItemNameForShellItemId(ShellItemId itemId) => KeyShellItemId.From(itemId.Data)
            is StringKeyShellItemId stringKeyShellItemId
            ? stringKeyShellItemId.Value
            : null;

        internal static ShellItemId ToShellItemId(this IFileSystemObjectExtendedInformation item)
        {
            return ShellItemIdForItemName(item.Name.Value);
        }

        // Common properties that are added to both files and folders
        public static void AddPropertiesToShellItem(IShellPropertyMapper propertyMapper, VfsShellItem item, Action<PropertyDescription, object?> SetPropertyValue)
        {
            foreach (var sourceProperty in propertyMapper.FullPropertyDefinitions)
            {
                PropertyDescription? destinationProperty = propertyMapper.GetApiDescription(sourceProperty);

                if (destinationProperty is null)
                {
                    continue;
                }

                // Backwards compatibility with VFSCore, which wrote the CreatedBy but serves it up as System.Author instead.
                if (sourceProperty.Id == "DesktopConnector.Core.Author")
                {
                    object? value = item.Info.Properties.TryGetValue("System.Author", out var originalValue) ? originalValue?.Value : null;
                    SetPropertyValue(destinationProperty, value);
                }
                else
                {
                    if (item.Info.Properties.TryGetValue(sourceProperty.Id, out IFileSystemPropertyValue? value)
                        && value is not null)
                    {
                        object by = value.Value;

                        // Date values go to the shell as their display value, and the raw value is
                        // used only when there is no display value.
                        if (sourceProperty.DataType == PropertyDataType.DateTimeOffset && value.DisplayValue is not null)
                        {
                            // The underlying type is DateTimeOffset. So use the display value to ensure Windows can handle the type that we return.
                            // This ensures that Explorer is not trying to cast the type to DateTimeOffset.
                            by = value.DisplayValue;
                        }

                        // Properties with no value are never set, so the shell gets nothing for
                        // them rather than a null.
                        SetPropertyValue(destinationProperty, by);
                    }
                }
            }

            //Identity
            SetPropertyValue(WindowsPropertySystem.System.IdentityProvider.Name.Description, item.Info.RelativePath.Value);

            // This was added because of strange behavior on some machines which decided to not display any properties by default.
            // Manually adding the value here fixed the problem.
            PropertyDescription? groupingProperty = WindowsPropertySystem.System.Home.Grouping.Description;
            if (groupingProperty != null)
            {
                // Grouping is always set to 2, and it is set only when the shell provides a
                // description for it.
                SetPropertyValue(groupingProperty, 2);
            }
        }
    }
}
