using System;
using System.Linq;
using System.Threading.Tasks;
using Melvitia.Common.Utilities.Process;
using Melvitia.Common.Utilities.Win32;
using Melvitia.Common.Windows.Utilities.Reset.Exceptions;

namespace Melvitia.Common.Windows;

/// <summary>Asks the product's programs to close and waits for them to end.</summary>
public sealed class WindowsProductProcessUtils : IWindowsProductProcessUtils
{
    private static readonly TimeSpan PollInterval = TimeSpan.FromMilliseconds(250);
    private readonly ProductProcessUtils _productProcessUtils;
    private readonly INativeProcessMethods _nativeProcessMethods;

    public WindowsProductProcessUtils(ProductProcessUtils productProcessUtils, INativeProcessMethods nativeProcessMethods)
    {
        _productProcessUtils = productProcessUtils ?? throw new ArgumentNullException(nameof(productProcessUtils));
        _nativeProcessMethods = nativeProcessMethods ?? throw new ArgumentNullException(nameof(nativeProcessMethods));
    }

    /// <exception cref="ProductRunningException">Some of the programs were still running when the time was up.</exception>
    public async Task TryShutdownProductGracefullyAsync(TimeSpan timeout)
    {
        var running = _productProcessUtils.GetRunningProductProcesses();
        foreach (var process in running)
        {
            _nativeProcessMethods.RequestClose(process);
        }

        var deadline = DateTime.UtcNow + timeout;
        while (running.Any(p => !HasExited(p)) && DateTime.UtcNow < deadline)
        {
            await Task.Delay(PollInterval).ConfigureAwait(false);
        }

        var stillRunning = running.Where(p => !HasExited(p)).Select(p => $"{p.ProcessName} ({p.Id})").ToList();
        foreach (var process in running)
        {
            process.Dispose();
        }

        if (stillRunning.Count > 0)
        {
            throw new ProductRunningException(stillRunning);
        }
    }

    private static bool HasExited(System.Diagnostics.Process process)
    {
        try
        {
            return process.HasExited;
        }
        catch (InvalidOperationException)
        {
            return true;
        }
    }
}
