using System.Collections.Generic;

namespace Melvitia.Common.Contracts.FileSystem.Common;

/// <summary>The blocks of a naming standard in order, the delimiter between them, and the blocks of its hidden section.</summary>
public sealed class NameBlockRuleCollection
{
    public NameBlockRuleCollection(string delimiter, string infoDelimiter, IReadOnlyList<NameBlockRule> fields, IReadOnlyList<NameBlockRule> infoFields)
    {
        Delimiter = delimiter;
        InfoDelimiter = infoDelimiter;
        Fields = fields;
        InfoFields = infoFields;
    }

    public string Delimiter { get; }

    public string InfoDelimiter { get; }

    public IReadOnlyList<NameBlockRule> Fields { get; }

    public IReadOnlyList<NameBlockRule> InfoFields { get; }
}
