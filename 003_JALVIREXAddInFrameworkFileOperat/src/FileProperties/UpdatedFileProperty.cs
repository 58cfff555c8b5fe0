using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;

using JALVIREX.AddIns.Contracts;

namespace JALVIREX.AddInFramework.FileOperationProviders.HostViews.FileProperties
{
    /// <summary>
    /// Encapsulates a File Property and the update status of the file property for the current file being updated.
    /// </summary>
    [Serializable]
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct UpdatedFileProperty : IUpdatedFileProperty
    {
        private FileProperty _property;
        private FileState _status;
        private string _description;
        private Exception _exception;

        /// <summary>
        /// Creates an instance
        /// </summary>
        /// <param name="property">The file property</param>
        /// <param name="status">Indicates if/how the <see cref="UpdatedFileProperty"/> was updated</param>
        /// <param name="description">Text to elaborate on status value</param>
        /// <param name="exception">Information about the error, if any</param>
        public UpdatedFileProperty(FileProperty property, FileState status, string description, Exception exception)
        {
            _property = property;
            _status = status;
            _description = description;
            _exception = exception;
        }

        /// <summary>
        /// The file property
        /// </summary>
        public FileProperty Property
        {
            get { return _property; }
        }

        /// <summary>
        /// Indicates if the property was updated
        /// </summary>
        public FileState Status
        {
            get { return _status; }
        }

        /// <summary>
        /// Text associated with the status
        /// </summary>
        public string Description
        {
            get { return _description; }
        }

        /// <summary>
        /// Provides details about the exception
        /// </summary>
        public Exception Exception
        {
            get { return _exception; }
        }

        #region IUpdatedFileProperty implementation

        IFileProperty IUpdatedFileProperty.Property => Property;
        JALVIREX.AddIns.Contracts.FileState IUpdatedFileProperty.Status => (JALVIREX.AddIns.Contracts.FileState)Status;

        #endregion

        /// <summary>
        /// Converts <see cref="UpdatedFileProperty"/> to <see cref="IUpdatedFileProperty"/>
        /// </summary>
        /// <param name="results"></param>
        /// <returns>Always non-null</returns>
        public static IEnumerable<IUpdatedFileProperty> Convert(IEnumerable<UpdatedFileProperty> results)
            => results?.Select(Convert).ToList() ?? Enumerable.Empty<JALVIREX.AddIns.Contracts.IUpdatedFileProperty>();

        private static IUpdatedFileProperty Convert(UpdatedFileProperty p) => p;
    }
}
