using System.Diagnostics;

namespace Melvitia.Common.Utilities.Process;

/// <summary>What is known of a process that talked to the product.</summary>
public sealed class ProcessData
{
    public ProcessData(int id, string name, FileVersionInfo? version, bool? is64Bit, string? alternateProcessName)
    {
        Id = id;
        Name = name;
        Version = version;
        Is64Bit = is64Bit;
        AlternateProcessName = alternateProcessName;
    }

    public int Id { get; }

    public string Name { get; }

    public FileVersionInfo? Version { get; }

    public bool? Is64Bit { get; }

    public string? AlternateProcessName { get; internal set; }

    public bool Exited { get; internal set; }
}
