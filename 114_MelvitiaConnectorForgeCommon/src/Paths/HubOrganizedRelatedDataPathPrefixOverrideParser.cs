namespace Melvitia.Connector.Forge.Common.Paths
{
    /// <summary>
    /// Determines the path prefix to use for related data items when the prefix needs to be overridden.
    /// </summary>
    internal sealed class HubOrganizedRelatedDataPathPrefixOverrideParser : RelatedDataPathPrefixOverrideParser
    {
        /// <summary>
        /// Returns how many parts of the path should be used as the path prefix override. Note that the code expects
        /// "parts" to be defined by the separator "\".
        /// </summary>
        protected override int GetPartsOfPathToUse(string cleanedPath)
        {
            // Keeps the first two backslash-separated segments, for example "Hub\Project\a\b"
            // gives "Hub\Project".
            return 2;
        }
    }
}
