namespace Melvitia.FileSystem.Common.Contracts
{
    public interface ISyncFolder : ISyncObject
    {
    }
}
