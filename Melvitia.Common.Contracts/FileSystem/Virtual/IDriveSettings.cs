using System;
using Autodesk.Common.IO;
using Autodesk.Extensions;

namespace Melvitia.Common.Contracts.FileSystem.Virtual;

public interface IDriveSettings
{
    string DriveType { get; }

    Guid Id { get; }

    string Name { get; }

    FolderPath WorkspaceLocation { get; }

    string ImmutableUniqueId { get; }

    FilePath IconPath { get; }

    IDrivePropertySettings PropertySettings { get; }
}
