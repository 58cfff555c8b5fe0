using System;
using Autodesk.Common.IO;

namespace Melvitia.Common.Contracts.FileSystem.Common;

/// <summary>
/// A drive's sync root could not be unregistered.
/// </summary>
public class UnableToUnregisterDriveException : RegisterDriveException
{
    public UnableToUnregisterDriveException(string message, Exception? innerException, FolderPath drivePath) : base(message, innerException, drivePath)
    {
    }
}
