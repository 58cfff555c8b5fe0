using System.Collections.Generic;

namespace Melvitia.Common.Contracts.FileSystem.Common;

/// <summary>A block whose values are too many to list: they are searched page by page in the project.</summary>
public sealed class LargeListNameBlockRule : NameBlockRule
{
    public LargeListNameBlockRule(int id, string name, string type, string? description, IReadOnlyList<Option> options, bool optional, int? maxLength, int? minLength, int? length, string defaultValue, string projectId)
        : base(id, name, type, description, options, optional, maxLength, minLength, length, defaultValue)
    {
        ProjectId = projectId;
    }

    public string ProjectId { get; }
}
