namespace Melvitia.NamespaceExtension.Contracts
{
    public interface IHostApplicationEventHandler
    {
        void StartListening();

        void StopListening();
    }
}
