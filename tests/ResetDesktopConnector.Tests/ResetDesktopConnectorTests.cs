using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Resources;
using Melvitia.Common.Utilities.Reset.Utils;
using Xunit;

namespace ResetDesktopConnector.Tests
{
    /// <summary>
    /// Runs the built program as a user would, with its own console (redirected input and output),
    /// a temporary home folder and, for the help, a stand-in for the desktop's URL opener.
    /// One class, so the runs never overlap (the program refuses a second running copy).
    /// </summary>
    public sealed class ResetDesktopConnectorTests : IDisposable
    {
        private static readonly string Program = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ResetDesktopConnector.exe");
        private static readonly ResourceManager Resources =
            new ResourceManager("ResetDesktopConnector.Properties.Resources", Assembly.LoadFrom(Program));

        private readonly string _home = Path.Combine(Path.GetTempPath(), "reset-tests-" + Guid.NewGuid().ToString("N"));
        private readonly ResetLocations _locations;
        private readonly string _configFolder;
        private readonly string _otherFolder;

        public ResetDesktopConnectorTests()
        {
            // The program finds the local application data under the home folder (XDG layout).
            _locations = new ResetLocations(Path.Combine(_home, ".local", "share"));
            Directory.CreateDirectory(_locations.DatabaseFolders[0]);
            File.WriteAllText(Path.Combine(_locations.DatabaseFolders[0], "store.db"), "data");
            _configFolder = Path.Combine(_locations.VendorFolder, _locations.ConfigurationProgramNames[0] + "_Url_abc123");
            Directory.CreateDirectory(Path.Combine(_configFolder, "1.0.0.0"));
            File.WriteAllText(Path.Combine(_configFolder, "1.0.0.0", "user.config"), "<configuration />");
            _otherFolder = Path.Combine(_locations.VendorFolder, "OtherProgram");
            Directory.CreateDirectory(_otherFolder);
        }

        public void Dispose() => Directory.Delete(_home, true);

        [Fact]
        public void Promptless_RemovesTheProductFoldersAndSucceeds()
        {
            var (exitCode, _) = Run("", "-p");

            Assert.Equal(0, exitCode);
            Assert.False(Directory.Exists(_locations.DatabaseFolders[0]));
            Assert.Empty(Directory.GetDirectories(_locations.ProductFolder, "Data*"));
            Assert.False(Directory.Exists(_configFolder));
            Assert.True(Directory.Exists(_otherFolder));
        }

        [Fact]
        public void Interactive_CancelAtTheFinalCheck_ChangesNothing()
        {
            var (exitCode, output) = Run("2\nn\n");

            Assert.Equal(0, exitCode);
            Assert.Contains(Resources.GetString("FinalWarning"), output);
            Assert.True(File.Exists(Path.Combine(_locations.DatabaseFolders[0], "store.db")));
            Assert.True(Directory.Exists(_configFolder));
        }

        [Fact]
        public void Help_AsksTheDesktopToOpenTheHelpAddress()
        {
            var bin = Directory.CreateDirectory(Path.Combine(_home, "bin")).FullName;
            var opened = Path.Combine(_home, "opened.txt");
            var opener = Path.Combine(bin, "xdg-open");
            File.WriteAllText(opener, "#!/bin/sh\necho \"$1\" > '" + opened + "'\n");
            Process.Start("chmod", "+x " + opener)!.WaitForExit();

            var (exitCode, _) = RunWithPath("", bin, "-h");

            Assert.Equal(0, exitCode);
            Assert.StartsWith("https://docs.example/", File.ReadAllText(opened).Trim());
        }

        [Fact]
        public void UnknownFlag_FailsWithItsMessage()
        {
            var (exitCode, output) = Run("", "-x");

            Assert.Equal(1, exitCode);
            Assert.Contains(string.Format(Resources.GetString("UnexpectedFlag"), "-h"), output);
        }

        [Fact]
        public void SecondRunningCopy_IsRefused()
        {
            // Mono names a process after its runtime binary, so the first copy runs on a copy of the
            // runtime that bears the program's name, as the program's own process does on Windows.
            var runtime = Path.Combine(_home, "ResetDesktopConnector");
            File.Copy(FindOnPath("mono"), runtime);
            Process.Start("chmod", "+x " + runtime)!.WaitForExit();
            using var first = Start(runtime, null);
            // The first copy waits at the main prompt until its input closes.
            first.StandardOutput.ReadLine();

            var (exitCode, output) = Run("", "-p");
            first.StandardInput.Close();
            first.WaitForExit();

            Assert.Equal(1, exitCode);
            Assert.Contains(Resources.GetString("ResetUtilityRunning"), output);
            Assert.True(Directory.Exists(_locations.DatabaseFolders[0]));
        }

        private (int ExitCode, string Output) Run(string input, params string[] args) => RunWithPath(input, null, args);

        private (int ExitCode, string Output) RunWithPath(string input, string? pathPrefix, params string[] args)
        {
            using var process = Start("mono", pathPrefix, args);
            process.StandardInput.Write(input);
            process.StandardInput.Close();
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return (process.ExitCode, output);
        }

        private Process Start(string runtime, string? pathPrefix, params string[] args)
        {
            var startInfo = new ProcessStartInfo(runtime, "\"" + Program + "\" " + string.Join(" ", args))
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            startInfo.EnvironmentVariables["HOME"] = _home;
            startInfo.EnvironmentVariables.Remove("XDG_DATA_HOME");
            if (pathPrefix != null)
            {
                startInfo.EnvironmentVariables["PATH"] = pathPrefix + Path.PathSeparator + startInfo.EnvironmentVariables["PATH"];
            }

            return Process.Start(startInfo)!;
        }

        private static string FindOnPath(string program)
        {
            foreach (var folder in Environment.GetEnvironmentVariable("PATH")!.Split(Path.PathSeparator))
            {
                var candidate = Path.Combine(folder, program);
                if (File.Exists(candidate))
                {
                    return candidate;
                }
            }

            throw new FileNotFoundException(program + " is not on the PATH.");
        }
    }
}
