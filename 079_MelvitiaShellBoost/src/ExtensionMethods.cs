using System;
using System.Collections.Generic;
using System.Linq;
using Melvitia.Common.Contracts.Shell.Interfaces;
using callback.ShellBoost.Core;

namespace Melvitia.ShellBoost
{
    /// <summary>
    /// Extension methods used in shell boost plugin
    /// </summary>
    internal static class ExtensionMethods
    {
        /// <summary>
        /// Casts ShellItem to Melvitia.Common.Contracts.Shell.Interfaces.IShellItem
        /// </summary>
        /// <param name="shellItem">The ShellBoost item</param>
        /// <returns>Melvitia Shell Wrapper</returns>
        internal static IShellItem ToItem(this ShellItem shellItem)
        {
            if (shellItem is IMelvitiaShellItem melvitiaShellItem)
            {
                return melvitiaShellItem.Item;
            }

            // Any ShellItem that does not implement IMelvitiaShellItem is rejected here rather than
            // skipped, unlike ToIShellItems, which filters such items out silently.
            throw new InvalidCastException("Unexpected shellItem type: " + shellItem.GetType());
        }

        /// <summary>
        /// Casts collection of  ShellItems to Melvitia.Common.Contracts.Shell.Interfaces.IShellItem collection
        /// </summary>
        /// <param name="shellItems">The ShellBoost items</param>
        /// <returns>A collection of Melvitia Shell Wrapper</returns>
        internal static IEnumerable<IShellItem> ToItems(this IEnumerable<ShellItem> shellItems)
        {
            // ToArray runs every cast at once, so a foreign item throws here and not later during
            // enumeration.
            return shellItems.Select(i => i.ToItem()).ToArray();
        }

        /// <summary>
        /// Casts Melvitia.Common.Contracts.Shell.Interfaces.IShellMenuItem to ShellBoost.ShellMenuItem
        /// </summary>
        /// <returns>A representation of the IShellMenuItem as a ShellMenuItem useable by ShellBoost</returns>
        internal static ShellMenuItem ToShellBoostMenu(this IShellMenuItem menu, ShellMenu parentMenu)
        {
            // Tag holds the menu id; ShellCommandMapper compares Tag.ToString() against command
            // ids, so the two must stay in step.
            return new ShellMenuItem(parentMenu, menu.Name)
            {
                Tag = menu.Id,
                IsChecked = menu.IsChecked,
                IsDefault = menu.IsDefault,
                IsGrayed = !menu.IsEnabled
            };
        }

        /// <summary>
        /// Casts collection of ShellBoost.ShellItem to Melvitia.Common.Contracts.Shell.Interfaces.IShellItem collection
        /// </summary>
        internal static IEnumerable<IShellItem> ToIShellItems(this IEnumerable<ShellItem> items)
        {
            // OfType drops items that are not Melvitia items instead of throwing, so the result can
            // be shorter than the input.
            return items
                    .OfType<IMelvitiaShellItem>()
                    .Select(i => i.Item)
                    .ToArray();
        }

        /// <summary>
        /// Returns whether this IdList has <paramref name="ancestor"/> as a direct or indirect parent
        /// </summary>
        /// <param name="thisIdList">The IdList to check if it is a descendant of <paramref name="ancestor"/></param>
        /// <param name="ancestor">The IdList which may be <paramref name="thisIdList"/>'s ancestor.</param>
        /// <returns>Whether this IdList has <paramref name="ancestor"/> as a direct or indirect parent.</returns>
        public static bool IsDescendantOf(this ShellItemIdList thisIdList, ShellItemIdList ancestor)
        {
            // A null relative path means ancestor is not on this list's path at all.
            var relativePath = thisIdList.GetAsRelativeFrom(ancestor);
            // An IdCount of zero means both lists are equal, and an item is not counted as its own
            // descendant.
            return relativePath is not null && relativePath.IdCount != 0;
        }
    }
}
