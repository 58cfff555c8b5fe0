using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Melvitia.Applications.AppHandler.Common.Tests
{
    public sealed class AppHandlerProgramTests : IDisposable
    {
        // Mono keeps the current user's registry under $HOME/.mono: each run gets a throw-away home.
        private readonly string _home = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "apphandler-" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose() => Directory.Delete(_home, true);

        private (int ExitCode, string Output, string Error) Run(string arguments)
        {
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Melvitia.Applications.AppHandler.exe") + "\" " + arguments)
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true,
            };
            start.EnvironmentVariables["HOME"] = _home;
            using (var process = Process.Start(start))
            {
                var error = process.StandardError.ReadToEndAsync();
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return (process.ExitCode, output, error.Result);
            }
        }

        [Fact]
        public void TheProgramRegistersVerifiesAndUnregistersItselfAsTheCdxHandler()
        {
            Assert.Contains("/reg [user]", Run("/?").Output);
            Assert.Equal(1, Run("/verify user").ExitCode);
            Assert.Equal(0, Run("/reg user").ExitCode);
            Assert.Equal(0, Run("/verify user").ExitCode);
            Assert.Equal(0, Run("/unreg user").ExitCode);
            Assert.Equal(1, Run("/verify user").ExitCode);
        }

        [Fact]
        public void AGoodLinkCannotBeHandedOnWithoutNamedPipeChannels()
        {
            var run = Run("\"cdx://open?file=a.dwg&data=" + Convert.ToBase64String(new byte[] { 1, 2 }) + "\"");

            Assert.Equal(1, run.ExitCode);
            Assert.Contains("Handing the link to the running program is unavailable", run.Error);
        }
    }
}
