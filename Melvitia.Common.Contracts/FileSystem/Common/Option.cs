namespace Melvitia.Common.Contracts.FileSystem.Common;

/// <summary>One allowed value of a name block: the code put in the name and its description.</summary>
public sealed class Option
{
    public Option(string code, string? description)
    {
        Code = code;
        Description = description;
    }

    public string Code { get; }

    public string? Description { get; }
}
