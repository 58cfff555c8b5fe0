using System.AddIn.Hosting;

namespace Melvitia.Common.Contracts.Interfaces;

/// <summary>Creates add-in processes (not started yet) for a platform.</summary>
public interface IAddInFactory
{
    IAddInProcess CreateAddInProcess(Platform platform);
}
