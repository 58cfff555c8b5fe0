/*
 * Builds the web permalink for a drive item from the hub's base address.
 */
using System;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;
using Autodesk.Extensions.Conversion;

namespace Melvitia.Connector.ADrive
{
    internal static class PermalinkUtils
    {
        private const string _analyticsSuffix = "?utm_source=desktopconnector";

        internal static Uri PermalinkUriForItem(string baseUriWithHub, Item item)
        {
            // Prefers the item's lineage urn and falls back to its id when that value is missing
            // or empty.
            var itemLineage = item.GetSingleStateValue("LineageUrn");
            if (string.IsNullOrEmpty(itemLineage))
            {
                itemLineage = item.Id;
            }

            var itemType = "/files/";
            if (item.IsFolder)
                itemType = "/folders/";

            var encodedLineage = itemLineage.SafeUrlEncode_RFC6920();
            // The result is the base address, then "/files/" or "/folders/", then the encoded
            // lineage, then the analytics query string.
            return new Uri(baseUriWithHub + itemType + encodedLineage + _analyticsSuffix);
        }
    }
}
