/*
 * Marks paths ending in .nwc, .nwf or .nwd as filtered. List.Contains compares strings
 * case-sensitively, so .NWC is not filtered.
 */
using System.Collections.Generic;
using System.IO;
using Melvitia.Automation.Notifications;

namespace CloudFileApi.Utilities
{
    internal sealed class NavisworksLockPathFilter : ILockPathFilter
    {
        private readonly List<string> _blockedExtensions = new List<string> {
                ".nwc",
                ".nwf",
                ".nwd"
            };

        public bool IsPathFiltered(string path)
        {
            string extension = Path.GetExtension(path);

            return _blockedExtensions.Contains(extension);
        }
    }
}
