using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Autodesk.Common.IO;

namespace Melvitia.Common.Shell;

/// <summary>
/// Where the shell extension binaries lie: in the program's folder (the folder of this assembly).
/// </summary>
public static class ShellNamespaceExtensionUtilities
{
    /// <summary>
    /// The same name always gives the same id (MD5 of its UTF-8 bytes), so a drive keeps its
    /// pre-built binary and its registration across runs.
    /// </summary>
    public static Guid CreateStaticGuidFromDriveName(string driveName)
    {
        if (driveName == null)
        {
            throw new ArgumentNullException(nameof(driveName));
        }

        using var md5 = MD5.Create();
        return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(driveName)));
    }

    /// <summary>The template binary that per-drive binaries are copied and patched from.</summary>
    public static FilePath GetBaseDllLocation(ShellDllInformation dllInformation, SupportedShellArchitecture architecture)
    {
        return new FilePath(Path.Combine(GetDllFolder(), dllInformation.GetBaseDllFileName(ToFileNamePart(architecture))));
    }

    /// <summary>The pre-built binary of a drive, named with the drive's static id.</summary>
    public static FilePath GetStaticDriveDllLocation(ShellDllInformation dllInformation, string driveName, SupportedShellArchitecture architecture)
    {
        var id = CreateStaticGuidFromDriveName(driveName).ToString();
        return new FilePath(Path.Combine(GetDllFolder(), dllInformation.GetDllFileName(id, ToFileNamePart(architecture))));
    }

    private static string GetDllFolder() => Path.GetDirectoryName(typeof(ShellNamespaceExtensionUtilities).Assembly.Location);

    private static string ToFileNamePart(SupportedShellArchitecture architecture) => architecture == SupportedShellArchitecture.X64 ? "x64" : "x86";
}
