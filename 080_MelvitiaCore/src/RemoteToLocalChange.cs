/*
 * Records one remote-to-local change: the operation, the full path it affects, and an exception
 * that may go with it; operation and path are checked for null, the exception is not.
 */
using Autodesk.Common.IO;
using Autodesk.Extensions;
using System;

namespace Melvitia.Core
{
    public sealed class RemoteToLocalChange
    {
        public RemoteToLocalOperation Operation { get; }

        public FileSystemPath FullPath { get; }
        public Exception Exception { get; }

        public RemoteToLocalChange(RemoteToLocalOperation operation, FileSystemPath fullPath, Exception exception)
        {
            Check.IsNotNull(operation, nameof(operation));
            Check.IsNotNull(fullPath, nameof(fullPath));
            this.Operation = operation;
            this.FullPath = fullPath;
            this.Exception = exception;
        }

    }

}
