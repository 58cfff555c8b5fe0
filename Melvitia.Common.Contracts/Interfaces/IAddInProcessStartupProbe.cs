using System.Diagnostics;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IAddInProcessStartupProbe
{
}
