/*
 * Whether a project is available, archived or missing.
 */
namespace Melvitia.Applications.Tray.Dialogs.ProjectSelection
{
    internal enum ProjectAvailability
    {
        Available,
        Archived,
        Missing
    }
}
