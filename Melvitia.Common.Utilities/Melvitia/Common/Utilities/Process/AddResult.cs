namespace Melvitia.Common.Utilities.Process;

/// <summary>What <see cref="IProcessManager.Add(int)"/> found.</summary>
public enum AddResult
{
    Added,
    AlreadyAdded,
    ProcessNotFound,
    ProcessAlreadyExited,
}
