namespace Melvitia.FileSystem.Common.Contracts
{
    public interface IAttributesAccess
    {
    }
}
