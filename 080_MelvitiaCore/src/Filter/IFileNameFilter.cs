namespace Melvitia.Core.Filter
{
    /// <summary>
    /// Query if a file should be filtered by name. This is used only
    /// for files excluded from sync/upload
    /// </summary>
    public interface IFileNameFilter
    {
        /// <summary>
        /// Returns if the file should be avoided for sync
        /// </summary>
        /// <param name="fullPath">Full path of the file</param>
        /// <param name="nameOnly">Name portion of the file</param>
        /// <param name="extensionOnly">Extension of the file</param>
        bool ShouldFilter(string fullPath, string nameOnly, string extensionOnly);
    }
}
