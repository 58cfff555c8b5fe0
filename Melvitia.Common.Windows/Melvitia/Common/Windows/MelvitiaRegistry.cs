using System;
using System.Collections.Generic;
using System.Linq;
using Melvitia.Common.Contracts.Interfaces;
using Microsoft.Win32;

namespace Melvitia.Common.Windows;

/// <summary>The product's values in the current user's registry hive.</summary>
public sealed class MelvitiaRegistry : IMelvitiaRegistry
{
    public const string ProductKey = @"SOFTWARE\Autodesk\Desktop Connector";
    private const string WorkspacePathsValue = "WorkspacePaths";
    private readonly RegistryKey _hive;

    public MelvitiaRegistry()
        : this(Registry.CurrentUser)
    {
    }

    public MelvitiaRegistry(RegistryKey hive)
    {
        _hive = hive ?? throw new ArgumentNullException(nameof(hive));
    }

    /// <summary>The workspace folders the product has used, as recorded.</summary>
    public IReadOnlyCollection<string> GetMelvitiaWorkspacePaths()
    {
        using var key = _hive.OpenSubKey(ProductKey, false);
        return key?.GetValue(WorkspacePathsValue) is string[] paths ? paths : Array.Empty<string>();
    }

    public void SetMelvitiaWorkspacePaths(IEnumerable<string> workspacePaths)
    {
        using var key = _hive.CreateSubKey(ProductKey);
        key.SetValue(WorkspacePathsValue, workspacePaths.Distinct(StringComparer.OrdinalIgnoreCase).ToArray(), RegistryValueKind.MultiString);
    }
}
