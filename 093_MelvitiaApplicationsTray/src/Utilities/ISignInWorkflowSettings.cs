/*
 * Sign-in settings: a writable last known user id, plus read-only automation and project-search
 * flags.
 */
namespace Melvitia.Applications.Tray.Utilities
{
    public interface ISignInWorkflowSettings
    {
        string LastKnownUserId { get; set; }
        bool IsRunningAutomations { get; }
        bool EnableProjectSelectionWithSearch { get; }
    }
}
