using System.Diagnostics.CodeAnalysis;
using System.Text;

namespace Melvitia.VirtualFileSystem.CloudFileApi
{
    /// <summary>
    /// Helper class for CF_PLACEHOLDER_IDENTITY buffer operations.
    /// We use this format for byte conversion because it is what the id is stored as inside Windows.
    ///   https://learn.microsoft.com/en-us/windows/win32/api/cfapi/ns-cfapi-cf_placeholder_identity
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal static class ItemHelpers
    {
        /// <summary>
        /// Convert item id into a serialisable buffer.
        /// </summary>
        /// <param name="itemId">The unique id of the placeholder.</param>
        /// <returns>The buffer version of the item.</returns>
        public static byte[] ItemIdAsBytes(string itemId)
        {
            // UTF-8 round-trips with ItemIdAsString; the byte length, not the character count, is
            // what fills the identity buffer.
            return Encoding.UTF8.GetBytes(itemId);
        }

        /// <summary>
        /// Convert buffer into its string representation.
        /// </summary>
        /// <param name="itemId">The lookup id.</param>
        /// <returns>The serialised id as a string.</returns>
        public static string ItemIdAsString(byte[] itemId)
        {
            // The buffer must hold exactly the bytes written by ItemIdAsBytes; any trailing bytes
            // become part of the string.
            return Encoding.UTF8.GetString(itemId);
        }
    }
}
