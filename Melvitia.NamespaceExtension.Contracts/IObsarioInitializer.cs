namespace Melvitia.NamespaceExtension.Contracts
{
    public interface IObsarioInitializer
    {
        void Initialize();
    }
}
