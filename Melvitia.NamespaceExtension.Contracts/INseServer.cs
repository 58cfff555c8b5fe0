namespace Melvitia.NamespaceExtension.Contracts
{
    /// <summary>A drive's namespace extension server.</summary>
    public interface INseServer
    {
        void Mount();

        void Dismount(bool sessionEnding);
    }
}
