using System;
using System.Diagnostics;
using System.Reflection;

namespace Melvitia.Common.Contracts.FileSystem.Common;

/// <summary>
/// What a remote call knows of the host it runs in and of the application that asked for it; the
/// request ids sent to the services are built from it.
/// </summary>
public sealed class ExecutionContext
{
    private static readonly Lazy<FileVersionInfo> HostVersion = new Lazy<FileVersionInfo>(() =>
        FileVersionInfo.GetVersionInfo((Assembly.GetEntryAssembly() ?? typeof(ExecutionContext).Assembly).Location));

    public static ExecutionContext Empty { get; } = new ExecutionContext();

    /// <summary>A missing application stands for an unknown one.</summary>
    public ExecutionContext(ExternalApplicationInfo? externalApplication = null)
    {
        ExternalApplication = externalApplication ?? new ExternalApplicationInfo(null, null, null);
    }

    public ExternalApplicationInfo ExternalApplication { get; }

    /// <summary>The version of the host program.</summary>
    public FileVersionInfo VersionInfo => HostVersion.Value;

    /// <summary>"64" or "32", after the running process.</summary>
    public string HostBitness => Environment.Is64BitProcess ? "64" : "32";

    /// <summary>The application a request came from; "U" stands for any field not known.</summary>
    public sealed class ExternalApplicationInfo
    {
        public ExternalApplicationInfo(string? applicationName, string? applicationVersion, string? bitness)
        {
            ApplicationName = string.IsNullOrWhiteSpace(applicationName) ? "U" : applicationName!;
            ApplicationVersion = string.IsNullOrWhiteSpace(applicationVersion) ? "U" : applicationVersion!;
            Bitness = string.IsNullOrWhiteSpace(bitness) ? "U" : bitness!;
        }

        public string ApplicationName { get; }

        public string ApplicationVersion { get; }

        public string Bitness { get; }
    }
}
