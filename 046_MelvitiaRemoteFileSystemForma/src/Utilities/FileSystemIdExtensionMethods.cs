/*
 * Turns a file-system id's serialized metadata string into typed file, folder or project metadata,
 * or pulls its hub or project id out. Each method first rejects empty or whitespace metadata,
 * deserializes it, then branches on the format it declares. The typed converters demand a specific
 * format and fail otherwise. The extractors accept any of the three known formats and fall back to
 * an empty string for others.
 */
namespace Melvitia.RemoteFileSystem.Forma.Utilities;

using System.ComponentModel;
using Autodesk.Extensions;
using Melvitia.FileSystem.Common.Contracts;

internal static class FileSystemIdExtensionMethods
{
    public static IFileMetaData ToFileMetaData(this IFileSystemId id)
    {
        Check.IsNotNullOrWhitespace(id.MetaData, nameof(id.MetaData));
        var metaData = MetaData.Deserialize(id.MetaData);
        // A folder or project id fails this check; only file-format metadata goes on to be
        // deserialized.
        Check.IsTrue(metaData.Format == MetaDataFormat.File, nameof(id));

        return metaData.DeserializeFileData();
    }

    public static IFolderMetaData ToFolderMetaData(this IFileSystemId id)
    {
        Check.IsNotNullOrWhitespace(id.MetaData, nameof(id.MetaData));
        var metaData = MetaData.Deserialize(id.MetaData);

        // Folder ids deserialize directly, and project ids are also accepted, so asking for folder
        // metadata works on a project id too.
        if (metaData.Format == MetaDataFormat.Folder)
        {
            return metaData.DeserializeFolderData();
        }
        else if (metaData.Format == MetaDataFormat.Project)
        {
            // Derive a folder meta data by carrying over hub and project IDs.
            var projectMetaData = metaData.DeserializeProjectData();
            // The result carries only the hub and project ids taken from the project metadata.
            return new FolderMetaData(projectMetaData.HubId, projectMetaData.ProjectId);
        }

        // Any other format, such as file metadata, ends in an exception rather than a default
        // value.
        throw new InvalidEnumArgumentException($"Unexpected meta data format - {metaData.Format}");
    }

    public static IProjectMetaData ToProjectMetaData(this FileSystemId id)
    {
        Check.IsNotNullOrWhitespace(id.MetaData, nameof(id.MetaData));
        var metaData = MetaData.Deserialize(id.MetaData);
        Check.IsTrue(metaData.Format == MetaDataFormat.Project, nameof(id));

        return metaData.DeserializeProjectData();
    }

    public static string ExtractProjectId(this IFileSystemId id)
    {
        Check.IsNotNullOrWhitespace(id.MetaData, nameof(id.MetaData));
        IMetaData metaData = MetaData.Deserialize(id.MetaData);
        // Formats outside File, Folder and Project give an empty string instead of an exception,
        // so callers must check for empty.
        return metaData.Format switch
        {
            MetaDataFormat.File => metaData.DeserializeFileData().ProjectId,
            MetaDataFormat.Folder => metaData.DeserializeFolderData().ProjectId,
            MetaDataFormat.Project => metaData.DeserializeProjectData().ProjectId,
            _ => string.Empty
        };
    }

    public static string ExtractHubId(this IFileSystemId id)
    {
        Check.IsNotNullOrWhitespace(id.MetaData, nameof(id.MetaData));
        IMetaData metaData = MetaData.Deserialize(id.MetaData);
        return metaData.Format switch
        {
            MetaDataFormat.File => metaData.DeserializeFileData().HubId,
            MetaDataFormat.Folder => metaData.DeserializeFolderData().HubId,
            MetaDataFormat.Project => metaData.DeserializeProjectData().HubId,
            _ => string.Empty
        };
    }
}
