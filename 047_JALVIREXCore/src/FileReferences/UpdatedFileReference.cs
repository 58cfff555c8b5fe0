using System;
using JALVIREX.Core.Common;

namespace JALVIREX.Core.FileReferences
{
    /// <summary>
    /// The outcome of updating one reference.
    /// </summary>
    public class UpdatedFileReference
    {
        public UpdatedFileReference(FileReference fileReference, OperationStatus status, string description, Exception exception)
        {
            FileReference = fileReference;
            Status = status;
            Description = description;
            Exception = exception;
        }

        public FileReference FileReference { get; internal set; }

        public OperationStatus Status { get; internal set; }

        public string Description { get; internal set; }

        public Exception Exception { get; internal set; }
    }
}
