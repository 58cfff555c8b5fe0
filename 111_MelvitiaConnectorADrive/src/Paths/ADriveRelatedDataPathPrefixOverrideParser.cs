/*
 * Tells the base parser how many leading segments of a cleaned path make up the related-data
 * prefix. Paths that start with the shared-with-me special folder name, in any case, use two
 * segments, and all other paths use one.
 */
using System;
using Melvitia.Common.Utilities.ExtensionMethods;

using Melvitia.Connector.Forge.Common.Paths;
using Constants = Melvitia.Connector.ADrive.Constants;
namespace Melvitia.Connector.ADrive.Paths
{
    internal class ADriveRelatedDataPathPrefixOverrideParser : RelatedDataPathPrefixOverrideParser
    {
        public ADriveRelatedDataPathPrefixOverrideParser()
        { }

        protected override int GetPartsOfPathToUse(string cleanedPath)
        {
            // An empty string also throws ArgumentNullException, not only null.
            if (string.IsNullOrEmpty(cleanedPath))
                throw new ArgumentNullException("cleanedPath");

            if (cleanedPath.StartsWith(Constants.SpecialFolders.SharedWithMeFolderName, StringComparison.OrdinalIgnoreCase))
                return 2;
            return 1;
        }
    }
}
