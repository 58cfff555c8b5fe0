namespace Melvitia.AddIns.Constants
{
    /// <summary>
    /// Constants for the FileSystemProvider.
    /// </summary>
    internal static class Disk
    {
        /// <summary>
        /// Parameter keys for FileSystemProvider specific methods.
        /// </summary>
        internal static class Parameters
        {
            /// <summary>
            /// Path prefix.
            /// </summary>
            public const string PathPrefixOverride = "PathPrefixOverride";

            /// <summary>
            /// Parameter key for relative path.
            /// </summary>
            public const string RelativePath = "RelativePath";
        }

        /// <summary>
        /// File system specific methods.
        /// </summary>
        internal static class Methods
        {
            /// <summary>
            /// Support for unit test rename operations.
            /// </summary>
            public const string UnitTestRename = "UnitTestRename";

            /// <summary>
            /// The name of a method to update the last access time that we have stored.
            /// </summary>
            public const string UpdateOfflineAvailabilityFilterTime = "UpdateOfflineAvailabilityFilterTime";
        }

        /// <summary>
        /// Constants for FileSystemProvider properties.
        /// </summary>
        internal static class Properties
        {
            /// <summary>
            /// Adjusts the state of the file for file locations.
            /// </summary>
            public const string AdjustForCFile = "AdjustForCFile";

            /// <summary>
            /// Constant used for writing .cfile.
            /// </summary>
            public const string WriteCFile = "WriteCFile";

            /// <summary>
            /// Constant used for deleting files.
            /// </summary>
            public const string SendFileToRecycleBin = "SendFileToRecycleBin";

            /// <summary>
            /// The CFile meta data property prefix.
            /// </summary>
            public const string CFileMetaDataPropertyPrefix = "CFileMetaProperty:";

            /// <summary>
            /// Property for a custom prefix for inventor project file in case of Bridge source.
            /// </summary>
            public const string InventorProjectFile = "InventorProjectFile";

            /// <summary>
            /// Property for file place holders.
            /// </summary>
            public const string TargetWorkspaceRoot = "TargetWorkspaceRoot";

            /// <summary>
            /// Property for getting hidden items.
            /// </summary>
            public const string IncludeHidden = "IncludeHidden";

            /// <summary>
            /// These keys carry the source file's original timestamps so they can be handled
            /// separately from the times set when the workspace copy is written.
            /// </summary>
            public const string OriginalLastModifiedDate = "OriginalLastModifiedDate";

            public const string OriginalCreateDate = "OriginalCreateDate";

            /// <summary>
            /// This key carries a bare file name.
            /// </summary>
            public const string FileName = "FileName";

            /// <summary>
            /// Property for getting the open file's full paths
            /// </summary>
            public const string OpenFilePaths = "OpenFilePaths";

            /// <summary>
            /// Property for checking for if the missing drag and drop file was .cfile or not
            /// </summary>
            public const string MissingCFile = "MissingCFile";

            /// <summary>
            /// Property for checking if the top level folder was created.
            /// </summary>
            public const string TopLevelFolderCreated = "TopLevelFolderCreated";
        }
    }
}
