namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts {
    using System;
    
    /// <summary>
    /// Describes a source physical file.
    /// </summary>
    [Serializable]
    public struct SourceFile {
        /// <summary>
        /// Construct the instance.
        /// </summary>
        public SourceFile(string fileName)
            : this() {
            // The path is stored as given, without normalisation, so paths differing only in case
            // or separators do not compare equal.
            this.FileName = fileName;
        }

        /// <summary>
        /// Gets the full physical file path. For multipart files this should be the "main" part.
        /// </summary>
        public string FileName {
            get;
            private set;
        }

        /// <summary>
        /// <see cref="Object.Equals(object)"/>
        /// </summary>
        /// <remarks>
        /// Equals compares the <see cref="FileName"/> and see if it corresponds.
        /// </remarks>
        public override bool Equals(object obj) {
            if (!(obj is SourceFile)) {
                return false;
            }
            SourceFile file = (SourceFile)obj;
            // Comparison is ordinal and case-sensitive on the file name; a null FileName throws.
            return this.FileName.Equals(file.FileName);
        }

        /// <summary>
        /// <see cref="Object.op_Equality(object,object)"/>
        /// </summary>
        public static bool operator == (SourceFile item1, SourceFile item2) {
            return item1.Equals(item2);
        }

        /// <summary>
        /// Not equals. <see cref="Equals(object)"/> for details.
        /// </summary>
        public static bool operator !=(SourceFile item1, SourceFile item2) {
            return !item1.Equals(item2);
        }

        /// <summary>
        /// <see cref="Object.GetHashCode"/>
        /// </summary>
        public override int GetHashCode() {
            // Hash mirrors Equals and throws for a null FileName.
            return this.FileName.GetHashCode();
        }
    }
}
