using System;
using System.Threading.Tasks;

namespace Melvitia.Common.Utilities.Process;

public interface IWindowsProductProcessUtils
{
    /// <summary>Asks the product's programs to close and waits up to the timeout for them to end.</summary>
    Task TryShutdownProductGracefullyAsync(TimeSpan timeout);
}
