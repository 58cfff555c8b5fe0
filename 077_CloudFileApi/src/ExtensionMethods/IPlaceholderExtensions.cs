using Vanara.PInvoke;

namespace CloudFileApi.ExtensionMethods;

/// <summary>
///     Provides CloudFilesApi specific extension methods for IPlaceholder objects
/// </summary>
public static class IPlaceholderExtensions
{
    /// <summary>
    ///     Safe thunk over the Placeholder.Delete, for use in the delete request responder.
    /// </summary>
    ///
    /// <param name="placeholder"> The placeholder being deleted</param>
    /// <param name="recursive"> True to delete the placeholder recursively</param>
    /// <param name="sendToRecycleBin"> True to send the placeholder and all its children to the recycle bin</param>
    ///
    /// <returns> True if the item was deleted or sent to the recycle bin, false if the operation failed. </returns>
    public static bool TryDelete(this IPlaceholder placeholder, bool recursive = false, bool sendToRecycleBin = false)
    {
        // Any exception from Delete becomes false, so callers get no failure details.
        try
        {
            // Both flags are passed through as the caller supplied them.
            placeholder.Delete(recursive, sendToRecycleBin);

            return true;
        }
        catch
        {
            return false;
        }
    }
}
