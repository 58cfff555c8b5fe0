using System;
using System.IO;
using System.Linq;
using Autodesk.Common.Logging;
using Microsoft.VisualBasic.FileIO;

namespace Autodesk.Common.IO;

/// <summary>File helpers: deleting without throwing, and names safe for the file system.</summary>
public static class File
{
    /// <summary>The characters that a Windows file name can't hold (control characters and \ / : * ? " &lt; &gt; |).</summary>
    internal static readonly char[] InvalidFileNameChars =
        Enumerable.Range(0, 32).Select(i => (char)i).Concat(new[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' }).ToArray();

    /// <summary>The name without the characters a file name can't hold; null stays null.</summary>
    public static string? RemoveInvalidFileNameCharacters(this string? name) =>
        name == null ? null : new string(name.Where(c => Array.IndexOf(InvalidFileNameChars, c) < 0).ToArray());

    /// <summary>
    /// Deletes a file, read-only or not, to the recycle bin when asked. True when the file is gone
    /// (also when it wasn't there); a failure is logged and gives false.
    /// </summary>
    public static bool SafeDelete(string path, bool sendToRecycleBin = false, ILogger? logger = null)
    {
        if (path == null)
            throw new ArgumentNullException(nameof(path));
        try
        {
            var info = new FileInfo(path);
            if (!info.Exists)
                return true;
            if (info.IsReadOnly)
                info.IsReadOnly = false;
            if (sendToRecycleBin)
                FileSystem.DeleteFile(path, UIOption.OnlyErrorDialogs, RecycleOption.SendToRecycleBin, UICancelOption.ThrowException);
            else
                info.Delete();
            return true;
        }
        catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is OperationCanceledException || e is NotSupportedException)
        {
            logger?.Log(LogType.Warning, null, null, e, "Could not delete file {FilePath}", path);
            return false;
        }
    }
}
