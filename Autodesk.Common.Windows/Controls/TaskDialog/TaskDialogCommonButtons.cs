using System;

namespace Autodesk.Common.Windows.Controls.TaskDialog;

/// <summary>The standard buttons of a task dialog; a pressed one gives its dialog result id (IDOK 1, IDCANCEL 2, ...).</summary>
[Flags]
public enum TaskDialogCommonButtons
{
    None = 0,
    Ok = 0x0001,
    Yes = 0x0002,
    No = 0x0004,
    Cancel = 0x0008,
    Retry = 0x0010,
    Close = 0x0020,
}
