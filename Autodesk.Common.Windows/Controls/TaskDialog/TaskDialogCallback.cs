namespace Autodesk.Common.Windows.Controls.TaskDialog;

/// <summary>Receives a shown dialog's notifications; for ButtonClicked, true keeps the dialog open.</summary>
public delegate bool TaskDialogCallback(ActiveTaskDialog taskDialog, TaskDialogNotificationArgs args, object? callbackData);
