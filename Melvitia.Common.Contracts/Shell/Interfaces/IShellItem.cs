using System;
using System.Collections.Generic;
using Autodesk.Common.IO;

namespace Melvitia.Common.Contracts.Shell.Interfaces;

/// <summary>An item of a drive as the shell shows it.</summary>
public interface IShellItem
{
    string Name { get; }

    string Id { get; }

    string Tooltip { get; }

    Guid DataSourceId { get; }

    bool IsFolder { get; }

    bool SupportsThumbnails { get; }

    RelativePath RelativePath { get; }

    DateTime DateModified { get; }

    DateTime DateCreated { get; }

    IDictionary<string, string> Properties { get; }

    IShellIcon Icon { get; }

    bool CanCreate { get; }

    bool CanDelete { get; }

    bool CanMove { get; }

    bool CanRename { get; }

    bool IsDownloadable { get; }

    FileSystemPath FullPath { get; }
}
