namespace Melvitia.Common.Shell;

/// <summary>
/// Names one family of shell extension binaries. A drive's binary is named
/// "prefix.{id}.{architecture}.dll" (the form the native proxy reads its folder id from); the
/// template it is copied from is "prefix.{architecture}.dll".
/// </summary>
public sealed class ShellDllInformation
{
    /// <summary>The binaries of the shell namespace extension of the drives.</summary>
    public static ShellDllInformation ShellBoostInformation { get; } = new ShellDllInformation("MelvitiaShellBoost");

    /// <summary>The binaries of the shell extension of the virtual file system.</summary>
    public static ShellDllInformation ObsarioInformation { get; } = new ShellDllInformation("MelvitiaObsario");

    private ShellDllInformation(string fileNamePrefix)
    {
        FileNamePrefix = fileNamePrefix;
    }

    public string FileNamePrefix { get; }

    /// <summary>Example: id "42", architecture "x64" give "MelvitiaShellBoost.42.x64.dll".</summary>
    public string GetDllFileName(string id, string architecture) => FileNamePrefix + "." + id + "." + architecture + ".dll";

    public string GetBaseDllFileName(string architecture) => FileNamePrefix + "." + architecture + ".dll";
}
