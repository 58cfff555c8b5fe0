namespace Autodesk.Common.IO;

/// <summary>
/// Process-wide switches of the file system path handling, set once at start-up from feature flags.
/// </summary>
public static class IOSettings
{
    /// <summary>Whether environment variables in file system paths (%NAME%) are expanded.</summary>
    public static bool ExpandEnvironmentVariablesInFileSystemPaths { get; set; }

    /// <summary>Whether the descendant check of folders expands environment variables by default.</summary>
    public static bool DirectoryIsDescendentOfDefaultForExpandEnvironmentVariables { get; set; }
}
