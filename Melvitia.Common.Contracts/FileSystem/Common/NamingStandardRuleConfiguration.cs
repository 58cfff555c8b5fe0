namespace Melvitia.Common.Contracts.FileSystem.Common;

/// <summary>A naming standard of a project as the rename wizard applies it.</summary>
public sealed class NamingStandardRuleConfiguration
{
    public NamingStandardRuleConfiguration(string id, string projectId, string name, string? description, bool hideInfoSection, bool projectScoped, NameBlockRuleCollection schema)
    {
        Id = id;
        ProjectId = projectId;
        Name = name;
        Description = description;
        HideInfoSection = hideInfoSection;
        ProjectScoped = projectScoped;
        Schema = schema;
    }

    public string Id { get; }

    public string ProjectId { get; }

    public string Name { get; }

    public string? Description { get; }

    public bool HideInfoSection { get; }

    public bool ProjectScoped { get; }

    public NameBlockRuleCollection Schema { get; }
}
