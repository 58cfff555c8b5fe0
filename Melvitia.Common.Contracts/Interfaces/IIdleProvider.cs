namespace Melvitia.Common.Contracts.Interfaces;

public interface IIdleProvider
{
    bool IsIdle();
}
