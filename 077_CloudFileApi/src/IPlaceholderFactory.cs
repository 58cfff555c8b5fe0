using Autodesk.Common;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Automation.Notifications;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Common.Utilities.Tasks;
using Melvitia.Common.Windows;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.VirtualFileSystem.Contracts;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Vanara.PInvoke;
using static CloudFileApi.ExtensionMethods.FileAttributesExtensions;
using static CloudFileApi.ExtensionMethods.HresultExtensions;
using static Vanara.PInvoke.CldApi;
using static Vanara.PInvoke.WinErrExtensions;
using Directory = System.IO.Directory;

namespace CloudFileApi;

/// <summary>Creates, opens, hydrates and dehydrates cloud file placeholders.</summary>
public interface IPlaceholderFactory : IReadOnlyPlaceholderFactory
{
    ICreatePlaceholdersResult CreatePlaceholders(IReadOnlyCollection<IPlaceholderMetadata> placeholders, string parentPath, bool forceInSync = false);

    event Action<IPlaceholder.IDisposedEventArgs> PlaceholderDisposed;

    event Action<IEnumerable<FileSystemPath>> PlaceholdersCreated;

    Task HydratePlaceholdersAsync(IEnumerable<FilePath> paths, HydrationOptions options, CancellationToken cancellationToken);

    Task DehydratePlaceholdersAsync(IEnumerable<FilePath> paths, DehydrationOptions options, CancellationToken cancellationToken);

    Task RevertPlaceholdersAsync(IEnumerable<FilePath> paths, CancellationToken cancellationToken);

    IPlaceholder OplockPlaceholder(string path, bool exclusive = true, bool writeAccess = false, bool openFallback = false);

    IPlaceholder OpenPlaceholder(string path);

    IPlaceholder OpenPlaceholder(string path, FileAccess access, FileMode mode, FileShare share);

    IPlaceholder TryOpenPlaceholder(string path);

    IPlaceholder TryOpenPlaceholder(string path, FileAccess access, FileMode mode, FileShare share);

    void TrySetPlaceholderPinStateToExcluded(string path);

    Task CheckAndHydrateAsync(IPlaceholder placeholder);
}
