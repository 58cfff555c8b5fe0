namespace Melvitia.Common.Contracts.Interfaces;

public interface INtDll
{
}
