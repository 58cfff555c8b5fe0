namespace Melvitia.FileSystem.Common.Contracts
{
    public enum ObjectType
    {
        File,
        Folder,
    }
}
