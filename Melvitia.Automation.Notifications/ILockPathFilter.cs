namespace Melvitia.Automation.Notifications
{
    /// <summary>Says which paths implicit locking leaves alone.</summary>
    public interface ILockPathFilter
    {
        bool IsPathFiltered(string path);
    }
}
