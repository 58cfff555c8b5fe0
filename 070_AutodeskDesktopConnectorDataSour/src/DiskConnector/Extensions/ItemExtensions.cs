using System;
using System.Linq;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;

namespace Autodesk.DesktopConnector.DataSources.API.DiskConnector.Extensions
{
    /// <summary>Paths of disk items.</summary>
    internal static class ItemExtensions
    {
        /// <summary>
        /// The item's full path with the casing it has on disk: the "ShellCasePath" state the disk
        /// data sources give their items, else the item's id (the upper-cased full path).
        /// </summary>
        internal static string ShellCasedPath(this Item item)
        {
            var shellCased = item.State?.FirstOrDefault(s => string.Equals(s?.Name, "ShellCasePath", StringComparison.Ordinal))?.Value;
            return string.IsNullOrEmpty(shellCased) ? item.Id : shellCased;
        }
    }
}
