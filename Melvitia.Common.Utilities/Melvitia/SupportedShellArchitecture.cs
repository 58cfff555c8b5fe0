namespace Melvitia;

/// <summary>The processor architectures the shell extension binaries are built for.</summary>
public enum SupportedShellArchitecture
{
    X86,
    X64,
}
