namespace Melvitia.Common.Contracts.FileSystem.Common;

/// <summary>A naming standard attached to a folder, by its id.</summary>
public sealed class NamingStandard
{
    public string Id { get; set; } = string.Empty;
}
