using System;
using System.Diagnostics;
using System.Threading;
using Melvitia.Common.Utilities.Process;
using Xunit;

namespace Melvitia.Common.Utilities.Tests;

public class ProcessTests
{
    [Fact]
    public void ProcessManager_KnowsAnAddedProcessAndReportsItsExit()
    {
        if (Environment.OSVersion.Platform == PlatformID.Win32NT)
        {
            return; // The child below is a POSIX command.
        }

        using var exited = new ManualResetEventSlim();
        using var manager = new ProcessManager(60000);
        manager.ProcessExited += (s, e) => exited.Set();
        using var child = new ProcessMethods().Start(new ProcessStartInfo("sleep", "0.3") { UseShellExecute = false })!;

        manager.Add(child.Id, "sleeper");

        Assert.True(manager.TryGet(child.Id, out ProcessData data));
        Assert.Equal("sleeper", data.AlternateProcessName);
        Assert.True(exited.Wait(TimeSpan.FromSeconds(10)));
        Assert.True(data.Exited);
        Assert.False(manager.TryGet(-1, out _));
    }
}
