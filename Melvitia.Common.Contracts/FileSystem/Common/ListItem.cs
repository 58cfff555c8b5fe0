namespace Melvitia.Common.Contracts.FileSystem.Common;

/// <summary>One value of a searched list and its description.</summary>
public sealed class ListItem
{
    public ListItem(string value, string description)
    {
        Value = value;
        Description = description;
    }

    public string Value { get; }

    public string Description { get; }
}
