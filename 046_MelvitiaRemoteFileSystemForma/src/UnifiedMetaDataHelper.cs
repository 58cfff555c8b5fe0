/*
 * Builds and reads a two-layer JSON project metadata string. Project fields are serialized into a
 * JSON string, which is stored as the Data property of an outer object tagged with format 2.
 * Reading parses the outer object and deserializes Data into UnifiedProjectData. Project IDs are
 * also normalized with a "b." prefix.
 */
using Melvitia.RemoteFileSystem.Contracts;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using CommonWorkspaceProjectProvider = Melvitia.RemoteFileSystem.Contracts.CommonWorkspaceProjectProvider;

namespace Melvitia.RemoteFileSystem.Forma;

internal sealed class UnifiedProjectData
{
    public string ProjectId { get; set; } = String.Empty;

    public string HubId { get; set; } = String.Empty;

    public string RootFolderUrn { get; set; } = String.Empty;
}

internal static class UnifiedMetaDataHelper
{
    private const int MetaDataFormatProject = 2;

    internal static string BuildUnifiedMetaData(CommonWorkspaceProjectProvider.CWProjectInfo project, string rootFolderUrn)
    {
        var metaDataData = new
        {
            HubId = project.HubId,
            ProjectId = project.ProjectId,
            ProjectWebUrl = project.ProjectWebUrl ?? string.Empty,
            CollectionId = project.CollectionId ?? string.Empty,
            FileSystemId = project.FileSystemId ?? string.Empty,
            RootFolderUrn = rootFolderUrn
        };

        // The inner object is serialized first, so Data holds escaped JSON text, e.g.
        // {"Format":2,"Data":"{\"HubId\":...}"}; null optional fields are written as empty
        // strings.
        var metaDataDataString = JsonConvert.SerializeObject(metaDataData);

        var metaData = new
        {
            Format = MetaDataFormatProject,
            Data = metaDataDataString
        };

        return JsonConvert.SerializeObject(metaData);
    }

    internal static string EnsureForgeDmProjectIdPrefix(this string id)
    {
        // "abc" becomes "b.abc", while "B.abc", "urn:x" and "" are returned unchanged.
        return id.Length > 0 && !id.Contains(':') && !id.StartsWith("b.", StringComparison.OrdinalIgnoreCase)
            ? "b." + id
            : id;
    }

    internal static UnifiedProjectData DeserializeUnifiedMetaData(string metaDataString)
    {
        // Unified metadata wraps the format-specific payload in a Data string, so unwrap that first before deserializing it.
        var metaDataObject = JObject.Parse(metaDataString);
        // A missing Data property yields an empty UnifiedProjectData. ProjectWebUrl, CollectionId
        // and FileSystemId have no matching property, so they are dropped on read. Invalid outer
        // JSON makes JObject.Parse throw.
        var metaDataData = metaDataObject["Data"]?.Value<string>();

        return metaDataData == null
            ? new UnifiedProjectData()
            : JsonConvert.DeserializeObject<UnifiedProjectData>(metaDataData) ?? new UnifiedProjectData();
    }
}
