using System.Collections.Generic;

namespace Melvitia.Common.Contracts.FileSystem.Common;

/// <summary>The rule for one block of a naming standard: its type, allowed values and length limits.</summary>
public class NameBlockRule
{
    public NameBlockRule(int id, string name, string type, string? description, IReadOnlyList<Option> options, bool optional, int? maxLength, int? minLength, int? length, string defaultValue)
    {
        Id = id;
        Name = name;
        Type = type;
        Description = description;
        Options = options;
        Optional = optional;
        MaxLength = maxLength;
        MinLength = minLength;
        Length = length;
        DefaultValue = defaultValue;
    }

    public int Id { get; }

    public string Name { get; }

    public string Type { get; }

    public string? Description { get; }

    public IReadOnlyList<Option> Options { get; }

    public bool Optional { get; }

    public int? MaxLength { get; }

    public int? MinLength { get; }

    public int? Length { get; }

    public string DefaultValue { get; }
}
