/*
 * Event handler shape for project selection errors, carrying ProjectSelectionErrorEventArgs.
 */
namespace Melvitia.Applications.Tray.Dialogs.ProjectSelection
{
    internal delegate void ProjectSelectionErrorEventHandler(
      object sender, ProjectSelectionErrorEventArgs e);
}
