namespace Autodesk.Common.Windows.Win32;

/// <summary>Whether the tray program can take requests.</summary>
public enum TrayState
{
    NotRunning,
    RequiresUpdate,
    CanHandleRequests,
}
