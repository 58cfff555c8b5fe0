using System;

namespace Melvitia.Common.Utilities.FileCollector;

[Serializable]
public sealed class FileCollectorException : Exception
{
    public FileCollectorException(string message, Exception? innerException)
        : base(message, innerException)
    {
    }
}
