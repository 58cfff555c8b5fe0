namespace Melvitia.Common.Utilities.Controls;

/// <summary>The icon of a tray balloon.</summary>
public enum ToolTipIcon
{
    None,
    Info,
    Information = Info,
    Warning,
    Error
}
