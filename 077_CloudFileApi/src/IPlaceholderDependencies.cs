using Autodesk.Extensions;
using CloudFileApi.Utilities;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Windows;

namespace CloudFileApi;

/// <summary>The services a placeholder uses.</summary>
public interface IPlaceholderDependencies
{
    ICloudFilterApi CloudFilterApi { get; }

    IShellNotifyQueue ShellNotifyQueue { get; }

    IFileSystemIgnoreTriggeredEvents FileSystem { get; }

    IFileSystemUtils FileSystemUtils { get; }

    IKernel32 Kernel32 { get; }

    IPlaceholderBuilderFactory PlaceholderBuilderFactory { get; }
}
