namespace Melvitia.Common.Utilities.Win32;

/// <summary>Process calls that go to the operating system directly.</summary>
public interface INativeProcessMethods
{
    /// <summary>Asks the process to end by itself (its windows are told to close); false if nothing could be asked.</summary>
    bool RequestClose(System.Diagnostics.Process process);
}
