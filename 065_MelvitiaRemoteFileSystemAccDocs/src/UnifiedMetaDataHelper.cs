using Melvitia.RemoteFileSystem.Contracts;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CommonWorkspaceProjectProvider = Melvitia.RemoteFileSystem.Contracts.CommonWorkspaceProjectProvider;

namespace Melvitia.RemoteFileSystem.AccDocs;

/// <summary>
/// Helpers for building and parsing project-level metadata records.
/// </summary>
internal static class UnifiedMetaDataHelper
{
    // The metadata format written for project-level records.
    private const int MetaDataFormatProject = 2;

    /// <summary>
    /// Builds the unified metadata record JSON string for a project-level twin. The project data is
    /// serialized with Newtonsoft.Json and embedded as a string in the <c>{Format, Data}</c> envelope,
    /// which is serialized with Newtonsoft.Json as well.
    /// </summary>
    internal static string BuildUnifiedMetaData(
        CommonWorkspaceProjectProvider.CWProjectInfo project,
        string rootFolderUrn)
    {
        // Empty strings stand in for null optional fields, so the written record always carries
        // every key.
        var serializedData = JsonConvert.SerializeObject(new
        {
            HubId = project.HubId,
            ProjectId = project.ProjectId,
            ProjectWebUrl = project.ProjectWebUrl ?? string.Empty,
            CollectionId = project.CollectionId ?? string.Empty,
            FileSystemId = project.FileSystemId ?? string.Empty,
            RootFolderUrn = rootFolderUrn
        });

        // Data holds the inner JSON as a string, not a nested object, so readers must parse it a
        // second time.
        return JsonConvert.SerializeObject(new
        {
            Format = MetaDataFormatProject,
            Data = serializedData,
        });
    }

    /// <summary>
    /// Prefixes bare ids with "b.", for example "abc" becomes "b.abc". Empty ids, ids containing
    /// ':' and ids already starting with "b." in any case are returned unchanged.
    /// </summary>
    internal static string EnsureForgeDmProjectIdPrefix(string id)
    {
        if (id.Length > 0 && !id.Contains(':') && !id.StartsWith("b.", StringComparison.OrdinalIgnoreCase))
        {
            return "b." + id;
        }

        return id;
    }

    /// <summary>
    /// Parses the doubly-serialized metadata record into a typed <see cref="UnifiedProjectData"/>.
    /// The envelope (<c>{Format, Data}</c>) and the inner <c>Data</c> payload are both JSON
    /// documents, but are parsed independently because the outer value is already a JSON string.
    /// </summary>
    internal static UnifiedProjectData DeserializeUnifiedMetaData(string metaDataString)
    {
        // Throws a JsonReaderException when the outer string is not a JSON object.
        var envelope = JObject.Parse(metaDataString);
        var dataToken = envelope["Data"];
        var innerJson = dataToken?.Value<string>();
        // A missing or null Data value yields an empty record rather than an error.
        if (innerJson is null)
        {
            return new UnifiedProjectData();
        }

        return JsonConvert.DeserializeObject<UnifiedProjectData>(innerJson) ?? new UnifiedProjectData();
    }
}

/// <summary>
/// Strongly-typed shape of the <c>Data</c> payload inside a project-level metadata envelope.
/// All properties default to empty so a missing field reads as an empty string.
/// </summary>
internal sealed class UnifiedProjectData
{
    public string HubId { get; set; } = string.Empty;

    public string ProjectId { get; set; } = string.Empty;

    public string RootFolderUrn { get; set; } = string.Empty;
}
