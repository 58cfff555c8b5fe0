namespace Autodesk.Common.Windows.Controls.TaskDialog;

/// <summary>One notification from a shown task dialog.</summary>
public class TaskDialogNotificationArgs
{
    public TaskDialogNotificationArgs(TaskDialogNotification notification, int buttonId = 0, string? hyperlink = null, uint timerTickCount = 0, bool expanded = false)
    {
        Notification = notification;
        ButtonId = buttonId;
        Hyperlink = hyperlink;
        TimerTickCount = timerTickCount;
        Expanded = expanded;
    }

    public TaskDialogNotification Notification { get; }

    /// <summary>The pressed button (ButtonClicked, RadioButtonClicked).</summary>
    public int ButtonId { get; }

    /// <summary>The link's href (HyperlinkClicked).</summary>
    public string? Hyperlink { get; }

    /// <summary>Milliseconds since the dialog was made or the timer reset (Timer).</summary>
    public uint TimerTickCount { get; }

    /// <summary>Whether the details area is now open (ExpandoButtonClicked).</summary>
    public bool Expanded { get; }
}
