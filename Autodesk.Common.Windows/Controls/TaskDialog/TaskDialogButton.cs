namespace Autodesk.Common.Windows.Controls.TaskDialog;

/// <summary>A button of the caller's; pressing it ends the dialog with its id.</summary>
public class TaskDialogButton
{
    public TaskDialogButton(int buttonId, string buttonText)
    {
        ButtonId = buttonId;
        ButtonText = buttonText;
    }

    public int ButtonId { get; }

    public string ButtonText { get; }
}
