namespace Autodesk.DesktopConnector.DataSources.API.DiskConnector
{
    using System;

    /// <summary>
    /// Constants related to disk add-in
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// The disk add-in provider id string
        /// </summary>
        public const string ProviderIdString = "{FB56F0D8-9804-4876-97B7-45A33F989B46}";

        /// <summary>
        /// Publisher
        /// </summary>
        public const string Publisher = "Autodesk, Inc.";

        /// <summary>
        /// backslash
        /// </summary>
        public const string PathBackslash = "\\";

        /// <summary>
        /// The disk add-in provider id as Guid
        /// </summary>
        public static readonly Guid ProviderId = new Guid(ProviderIdString);

        /// <summary>
        /// Directory names
        /// </summary>
        internal static class DirectoryNames
        {
            /// <summary>
            /// Directory name for primary file metadata
            /// </summary>
            /// <remarks>
            /// Primary metadata is stored here and contains
            /// checksum and last modified time.
            /// </remarks>
            public const string _C = "_C";

            /// <summary>
            /// Directory name for version metadata
            /// </summary>
            /// <remarks>
            /// Version metadata is stored here and contains
            /// version numbers.
            /// </remarks>
            public const string _V = "_V";

            /// <summary>
            /// Directory name for disambiguation metadata
            /// </summary>
            /// <remarks>
            /// Disambiguation metadata is stored here and
            /// contains item ID for version files.
            /// </remarks>
            public const string _D = "_D";
        }

        /// <summary>
        /// File extensions
        /// </summary>
        internal static class FileExtensions
        {
            /// <summary>
            /// File extension for csv file
            /// </summary>
            public const string CFile = ".c";

            /// <summary>
            /// File extension for version file
            /// </summary>
            public const string VFile = ".v";
        }

        /// <summary>
        /// The disk add-in information
        /// </summary>
        internal static class Information
        {
            /// <summary>
            /// DataSource name
            /// </summary>
            public const string AddInName = "Disk Data Source Information";

            /// <summary>
            /// DataSource description
            /// </summary>
            public const string Description = "Information about the Disk Data Source Provider";
        }

        /// <summary>
        /// The disk add-in provider
        /// </summary>
        internal static class Provider
        {
            /// <summary>
            /// DataSource name
            /// </summary>
            public const string AddInName = "Disk Data Source Provider";

            /// <summary>
            /// DataSource description
            /// </summary>
            public const string Description = "Disk data source provider for accessing local and network drives";
        }
    }
}
