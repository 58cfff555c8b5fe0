namespace JALVIREX.Core.Logging
{
    /// <summary>
    /// Provides Logging categories - used while creating Logger instance.
    /// </summary>
    public enum Category
    {
        /// <summary>
        /// A Core Category.
        /// </summary>
        Core,

        /// <summary>
        /// A Category for AddIn.
        /// </summary>
        CallFileOperationProvider,

        /// <summary>
        /// A Category for FileOperationProvider.
        /// </summary>
        FileOperationProvider
    }
}
