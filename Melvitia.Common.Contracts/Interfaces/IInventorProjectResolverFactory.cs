namespace Melvitia.Common.Contracts.Interfaces;

public interface IInventorProjectResolverFactory
{
    IInventorProjectResolver Create(InventorProjectResolverType type);
}
