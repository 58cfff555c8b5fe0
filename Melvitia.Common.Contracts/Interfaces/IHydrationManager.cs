using Melvitia.Common.Contracts.FileSystem.Virtual;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IHydrationManager
{

}
