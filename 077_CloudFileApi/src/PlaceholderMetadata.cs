namespace CloudFileApi
{
    /// <inheritdoc />
    /// <summary>
    /// Implementation for placeholder file information.
    /// </summary>
    public abstract class PlaceholderMetadata : IPlaceholderMetadata
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PlaceholderMetadata"/> class.
        /// </summary>
        /// <param name="name">The name of the placeholder item.</param>
        protected PlaceholderMetadata(string name)
        {
            // The name is stored unchecked; null or empty is accepted.
            Name = name;
        }

        /// <inheritdoc />
        public string Name { get; set; }

        /// <inheritdoc />
        public System.DateTimeOffset CreationTime { get; set; }

        /// <inheritdoc />
        public System.DateTimeOffset LastAccessTime { get; set; }

        /// <inheritdoc />
        public System.DateTimeOffset LastWriteTime { get; set; }

        /// <inheritdoc />
        public System.DateTimeOffset ChangeTime { get; set; }

        /// <inheritdoc />
        public IPlaceholderIdentity Identity { get; set; }

        /// <inheritdoc />
        public bool InSync { get; set; }

        /// <inheritdoc />
        public class Directory : PlaceholderMetadata, IPlaceholderMetadata.IDirectory
        {
            /// <summary>
            /// Directory variant; OnDemandPopulation defaults to false until set.
            /// </summary>
            public Directory(string name) : base(name)
            {
            }

            /// <inheritdoc />
            public bool OnDemandPopulation { get; set; }
        }

        /// <summary>
        /// File variant; Length defaults to zero and ReadOnly to false until set. Timestamps
        /// default to DateTimeOffset.MinValue, and Identity to null, until assigned.
        /// </summary>
        public class File : PlaceholderMetadata, IPlaceholderMetadata.IFile
        {
            public File(string name) : base(name)
            {
            }

            /// <inheritdoc />
            public long Length { get; set; }

            /// <inheritdoc />
            public bool ReadOnly { get; set; }
        }
    }
}
