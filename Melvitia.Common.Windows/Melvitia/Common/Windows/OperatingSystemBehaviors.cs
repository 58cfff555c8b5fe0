using System.IO;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Common.Windows;

/// <summary>
/// Hashing a file reads all of it, so only a file whose data is on disk gains by it: a cloud
/// placeholder (offline, or recalled on data access) would be downloaded first. Throws IOException
/// when the file can't be read, as the caller expects.
/// </summary>
public sealed class OperatingSystemBehaviors : IOperatingSystemBehaviors
{
    private const FileAttributes RecallOnDataAccess = (FileAttributes)0x00400000;

    public bool SupportsHashUploadOptimization(FilePath filePath)
        => (System.IO.File.GetAttributes(filePath.Value) & (FileAttributes.Offline | RecallOnDataAccess)) == 0;
}
