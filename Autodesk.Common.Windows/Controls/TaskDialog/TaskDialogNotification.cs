namespace Autodesk.Common.Windows.Controls.TaskDialog;

/// <summary>What a task dialog tells its callback (the TDN_ codes).</summary>
public enum TaskDialogNotification
{
    Created = 0,
    Navigated = 1,
    ButtonClicked = 2,
    HyperlinkClicked = 3,
    Timer = 4,
    Destroyed = 5,
    RadioButtonClicked = 6,
    DialogConstructed = 7,
    VerificationClicked = 8,
    Help = 9,
    ExpandoButtonClicked = 10,
}
