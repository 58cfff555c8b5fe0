using System;
using System.IO;

namespace Melvitia.Common.Utilities.FileCollector;

/// <summary>Copies a folder and everything in it; a folder that isn't there gives nothing.</summary>
public sealed class FolderFileCollector : IFileCollector
{
    private readonly string _sourceFolder;

    public FolderFileCollector(string sourceFolder)
    {
        _sourceFolder = sourceFolder ?? throw new ArgumentNullException(nameof(sourceFolder));
    }

    public void CollectTo(string directoryFullPath)
    {
        if (!Directory.Exists(_sourceFolder))
        {
            return;
        }

        try
        {
            Copy(new DirectoryInfo(_sourceFolder), directoryFullPath);
        }
        catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
        {
            throw new FileCollectorException($"Could not collect the files of '{_sourceFolder}'.", ex);
        }
    }

    private static void Copy(DirectoryInfo source, string target)
    {
        Directory.CreateDirectory(target);
        foreach (var file in source.GetFiles())
        {
            // Open for reading while others may still write (log files in use).
            using var input = new FileStream(file.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
            using var output = File.Create(Path.Combine(target, file.Name));
            input.CopyTo(output);
        }

        foreach (var child in source.GetDirectories())
        {
            Copy(child, Path.Combine(target, child.Name));
        }
    }
}
