using System;
using Autodesk.Common.IO;

namespace Melvitia.Common.Contracts.FileSystem.Common;

/// <summary>
/// A drive's folder could not be registered as a sync root.
/// </summary>
public class UnableToRegisterDriveException : RegisterDriveException
{
    public UnableToRegisterDriveException(string message, Exception? innerException, FolderPath drivePath) : base(message, innerException, drivePath)
    {
    }
}
