using System;
using System.IO;
using System.Security;
using Autodesk.Common.IO;

namespace Melvitia.Common.Utilities.General;

/// <summary>
/// The Inventor project file (.ipj) of a drive's workspace: <c>&lt;folder&gt;/&lt;project&gt;.ipj</c>, whose
/// workspace is the folder it stands in. It is written once, when missing.
/// </summary>
public static class InventorProjectFile
{
    public const string Extension = ".ipj";

    /// <summary>
    /// The project file named after the last part of <paramref name="projectName"/> in
    /// <paramref name="workspaceRoot"/>; when <paramref name="existsRemotely"/> says the cloud already
    /// holds it (asked with its name), it is left to come from there, else it is written if missing.
    /// </summary>
    public static FilePath GetOrCreateInventorProjectFile(Func<FileRelativePath, bool>? existsRemotely, string name, string workspaceRoot, string projectName)
    {
        return GetOrCreate(existsRemotely, name, workspaceRoot, projectName);
    }

    /// <summary>As <see cref="GetOrCreateInventorProjectFile"/>, for a hub's folder of a hub-organized drive, named after the hub.</summary>
    public static FilePath GetOrCreateHubOrganizedInventorProjectFile(Func<FileRelativePath, bool>? existsInHub, string name, string workspaceRoot, string hubName)
    {
        return GetOrCreate(existsInHub, name, workspaceRoot, hubName);
    }

    private static FilePath GetOrCreate(Func<FileRelativePath, bool>? existsRemotely, string name, string folder, string projectName)
    {
        if (string.IsNullOrEmpty(folder))
        {
            throw new ArgumentException("The workspace folder is missing.", nameof(folder));
        }

        var fileName = Path.GetFileName(projectName.TrimEnd('\\', '/')) + Extension;
        var path = Path.Combine(folder, fileName);
        if (existsRemotely != null && existsRemotely(new FileRelativePath(fileName)))
        {
            return new FilePath(path);
        }

        if (!System.IO.File.Exists(path))
        {
            System.IO.Directory.CreateDirectory(folder);
            System.IO.File.WriteAllText(path,
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + Environment.NewLine +
                "<InventorProject>" + Environment.NewLine +
                "  <!-- " + SecurityElement.Escape(name) + " -->" + Environment.NewLine +
                "  <Workspace><Path>.\\</Path></Workspace>" + Environment.NewLine +
                "</InventorProject>" + Environment.NewLine);
        }

        return new FilePath(path);
    }
}
