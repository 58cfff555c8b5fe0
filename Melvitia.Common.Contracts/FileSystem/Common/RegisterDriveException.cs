using System;
using Autodesk.Common.IO;

namespace Melvitia.Common.Contracts.FileSystem.Common;

/// <summary>
/// Registering or unregistering a drive's folder with the file system failed.
/// </summary>
public class RegisterDriveException : Exception
{
    public RegisterDriveException(string message, Exception? innerException, FolderPath drivePath) : base(message, innerException)
    {
        DrivePath = drivePath;
    }

    /// <summary>The drive's folder.</summary>
    public FolderPath DrivePath { get; }
}
