using System.Net.Http;

namespace Autodesk.HttpClient.Forma.Requests;

/// <summary>
/// Represents a request to retrieve a specific naming standard rule in a project.
/// </summary>
/// <summary>
/// Initializes a new instance of the <see cref="GetNamingStandardRuleRequest"/> class with the specified project ID and naming standard ID. This is all to fetch a specific naming standard rule.
/// </summary>
/// <param name="projectId">The project ID.</param>
/// <param name="namingStandardId">The naming standard ID.</param>
public class GetNamingStandardRuleRequest(string projectId, string namingStandardId)
{
    /// <summary>
    /// Both values stay plain settable properties; nothing here checks them for null or empty.
    /// </summary>
    public string ProjectId { get; set; } = projectId;
    public string NamingStandardId { get; set; } = namingStandardId;
}
