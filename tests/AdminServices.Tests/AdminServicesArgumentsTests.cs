using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace AdminServices.Tests;

/// <summary>Runs the AdminServices program with arguments and reads its exit code.</summary>
public class AdminServicesArgumentsTests
{
    private static int Run(string arguments)
    {
        var program = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AdminServices.Harness.exe");
        var onMono = Type.GetType("Mono.Runtime") != null;
        var start = new ProcessStartInfo(onMono ? "mono" : program, onMono ? $"\"{program}\" {arguments}" : arguments)
        {
            UseShellExecute = false,
            CreateNoWindow = true,
        };
        using var process = Process.Start(start)!;
        Assert.True(process.WaitForExit(60000));
        return process.ExitCode;
    }

    [Theory]
    [InlineData("")]
    [InlineData("Action:Start Services:svc")]
    [InlineData("Host:Viewer Services:svc")]
    [InlineData("Host:Viewer Action:Restart Services:svc")]
    [InlineData("Host: Action:Start")]
    public void MissingOrBadHostOrActionExitsWithMinusTwo(string arguments)
    {
        Assert.Equal(-2, (int)(sbyte)Run(arguments));
    }

    [Theory]
    [InlineData("Host:Viewer Action:Start")]
    [InlineData("host:Viewer ACTION:stop Services:;'';")]
    [InlineData("Host:Viewer Action:Start StartWait:500 Unknown:x")]
    public void NoServicesToChangeExitsWithZero(string arguments)
    {
        Assert.Equal(0, Run(arguments));
    }
}
