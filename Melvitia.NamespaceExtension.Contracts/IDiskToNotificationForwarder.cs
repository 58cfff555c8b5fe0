namespace Melvitia.NamespaceExtension.Contracts
{
    /// <summary>Forwards changes on disk to the shell as change notifications.</summary>
    public interface IDiskToNotificationForwarder
    {
        void Start();

        void Stop();
    }
}
