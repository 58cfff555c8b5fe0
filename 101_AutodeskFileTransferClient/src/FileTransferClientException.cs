/*
 * Exception for transfer failures, with the protected constructor that the Serializable pattern
 * requires.
 */
using System;
using System.Runtime.Serialization;

namespace Autodesk.FileTransfer.Client
{
    [Serializable]
    public class FileTransferClientException : Exception
    {
        public FileTransferClientException(string message) : base(message)
        {
        }

        protected FileTransferClientException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
