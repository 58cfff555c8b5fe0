namespace Autodesk.Common.Windows.Controls.TaskDialog;

/// <summary>The system icons a task dialog shows (their Win32 resource ids).</summary>
public enum TaskDialogIcon : ushort
{
    None = 0,
    Warning = 0xFFFF,
    Error = 0xFFFE,
    Information = 0xFFFD,
    Shield = 0xFFFC,
}
