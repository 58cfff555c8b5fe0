/*
 * Two-valued outcome of a command: Pass or Fail.
 */
namespace Melvitia.Applications.Tray.Utilities
{
    public enum CommandResult
    {
        Pass,
        Fail
    }
}
