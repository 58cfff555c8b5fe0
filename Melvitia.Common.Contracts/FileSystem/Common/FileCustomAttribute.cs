namespace Melvitia.Common.Contracts.FileSystem.Common;

/// <summary>A custom attribute set on a file version: its id, name and value.</summary>
public sealed class FileCustomAttribute
{
    public FileCustomAttribute(int id, string name, string? value)
    {
        Id = id;
        Name = name;
        Value = value;
    }

    public int Id { get; }

    public string Name { get; }

    public string? Value { get; }
}
