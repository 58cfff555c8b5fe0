namespace Melvitia.Applications.Tray.Dialogs.DataExplorer;

/// <summary>
/// An item selected in an Explorer window, by its parsing path (a file system path, or a shell
/// namespace path such as ::{CLSID} for items that aren't files).
/// </summary>
internal sealed record ShellSelectedItem(string Path, bool IsFolder);
