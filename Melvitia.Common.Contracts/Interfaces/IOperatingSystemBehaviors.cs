using Autodesk.Common.IO;

namespace Melvitia.Common.Contracts.Interfaces;

/// <summary>What the operating system allows for a file, where behaviour differs between systems.</summary>
public interface IOperatingSystemBehaviors
{
    /// <summary>Whether an upload of the file may send only the changed parts, found by their hashes.</summary>
    bool SupportsHashUploadOptimization(FilePath filePath);
}
