#nullable enable

using Autodesk.Common.Logging;
using Autodesk.Extensions;
using CloudFileApi.ExtensionMethods;
using CloudFileApi.Utilities;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Common.Windows;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Vanara.Extensions;
using Vanara.InteropServices;
using Vanara.PInvoke;
using static Vanara.PInvoke.CldApi;
using static Vanara.PInvoke.Kernel32;
using ExceptionUtils = Melvitia.Common.Utilities.Exceptions.ExceptionUtils;

namespace CloudFileApi;

/// <summary>A cloud file placeholder on disk.</summary>
public interface IPlaceholder : IDisposable
{
    event Action<IPlaceholder.IDisposedEventArgs>? Disposed;

    string Path { get; }

    Task UpdatePlaceholder(IPlaceholderMetadata info, UpdatePlaceholderOptions options);

    Task DehydratePlaceholderAsync(CancellationToken ct = default);

    Task HydratePlaceholderAsync(CancellationToken ct);

    void SetIdentity(IPlaceholderIdentity placeholderIdentity);

    bool TryGetFileIdentity(out FileIdentity? identity);

    bool SetInSync(bool inSync);

    void SetPinStateToExcluded();

    void SetPinState();

    void SetUnpinnedState();

    void RemovePinState();

    bool TryGetPlaceholderInfo([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out PlaceholderInfo? info);

    PlaceholderAttributes GetPlaceholderAttributes();

    void ConvertToPlaceholder(IPlaceholderIdentity identity, bool markInSync = true, bool onDemandPopulation = false);

    void RevertPlaceholder();

    void Delete(bool recursive = false, bool sendToRecycleBin = false);

    void Move(string itemPath);

    public interface IDisposedEventArgs
    {
        bool WasConvertedToPlaceholder { get; }

        string Path { get; }
    }
}
