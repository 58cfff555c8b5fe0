namespace Melvitia.Common.Contracts.Currency;

/// <summary>A process that touched a file: its image path and id.</summary>
public sealed class ProcessInfo
{
    public ProcessInfo(string? path, int processId)
    {
        Path = path;
        ProcessId = processId;
    }

    /// <summary>The full path of the process's executable, when known.</summary>
    public string? Path { get; }

    public string? ImagePath => Path;

    public int ProcessId { get; }

    public override string ToString() => $"{ProcessId} {Path}";
}
