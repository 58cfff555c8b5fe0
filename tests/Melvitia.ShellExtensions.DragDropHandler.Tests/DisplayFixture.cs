using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Melvitia.ShellExtensions.DragDropHandler.Tests;

/// <summary>
/// WinForms menu items measure their text on an X display: when the test host has none, a private Xvfb
/// display is started for the tests (it picks a free display number itself) and stopped afterwards.
/// </summary>
public sealed class DisplayFixture : IDisposable
{
    private readonly Process? _xvfb;

    public DisplayFixture()
    {
        if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
        {
            return;
        }

        _xvfb = Process.Start(new ProcessStartInfo("Xvfb", "-displayfd 1 -nolisten tcp -screen 0 800x600x24")
        {
            UseShellExecute = false,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        })!;
        _xvfb.ErrorDataReceived += (_, _) => { };
        _xvfb.BeginErrorReadLine();
        var line = _xvfb.StandardOutput.ReadLineAsync();
        if (!line.Wait(TimeSpan.FromSeconds(30)) || string.IsNullOrWhiteSpace(line.Result))
        {
            throw new InvalidOperationException("Xvfb did not start.");
        }

        Environment.SetEnvironmentVariable("DISPLAY", ":" + line.Result.Trim());
    }

    public void Dispose()
    {
        if (_xvfb is { HasExited: false })
        {
            _xvfb.Kill();
            _xvfb.WaitForExit(10000);
        }
    }
}
