namespace Melvitia.Common.Contracts.Shell;

/// <summary>What a drop does, with the values of the shell's drop effects.</summary>
[System.Flags]
public enum ShellDragEffects
{
    None = 0,
    Copy = 1,
    Move = 2,
}
