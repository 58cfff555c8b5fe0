using System;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts.FileProperties {
    /// <summary>
    /// Get if a custom property is defined or not.
    /// </summary>
    [Serializable]
    public struct FilePropertyDefinitionResult
    {
        /// <summary>
        /// Indicates if the definition are successful loaded.
        /// </summary>
        public bool Success
        {
            // Setters are internal; providers set these fields only through the constructor.
            get;
            internal set;
        }

        /// <summary>
        /// An exception if an error occured.
        /// </summary>
        public Exception Exception
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets the file property defintion
        /// </summary>
        public FileProperty FilePropertyDefinition
        {
            get;
            internal set;
        }
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public FilePropertyDefinitionResult(FileProperty filePropertyDefinition, bool success, Exception exception)
        : this()
        {
            this.FilePropertyDefinition = filePropertyDefinition;
            this.Success = success;
            this.Exception = exception;
        }

        #endregion
        /// <summary>
        /// <see cref="Object.Equals(object)"/>
        /// </summary>
        /// <remarks>
        /// Equals compares the <see cref="FilePropertyDefinition"/> and the <see cref="Success"/> and see if it corresponds.
        /// </remarks>
        public override bool Equals(object obj)
        {
            if (!(obj is FilePropertyDefinitionResult))
                return false;

            FilePropertyDefinitionResult compare = (FilePropertyDefinitionResult)obj;
            // Equality uses the definition and Success only; Exception is ignored.
            if (this.FilePropertyDefinition.Equals(compare.FilePropertyDefinition))
                return this.Success.Equals(compare.Success);

            // Different definitions are never equal, whatever Success is.
            return false;
        }

        /// <summary>
        /// <see cref="Object.op_Equality(object,object)"/>
        /// </summary>
        public static bool operator ==(FilePropertyDefinitionResult item1, FilePropertyDefinitionResult item2)
        {
            return item1.Equals(item2);
        }

        /// <summary>
        /// Not equals. <see cref="Equals(object)"/> for details.
        /// </summary>
        public static bool operator !=(FilePropertyDefinitionResult item1, FilePropertyDefinitionResult item2)
        {
            return !item1.Equals(item2);
        }

        /// <summary>
        /// <see cref="Object.GetHashCode"/>
        /// </summary>
        public override int GetHashCode()
        {
            // Hash uses FileProperty.GetHashCode, which throws when PropId or PropSetId is null.
            return this.FilePropertyDefinition.GetHashCode() + this.Success.GetHashCode();
        }

    }
}
