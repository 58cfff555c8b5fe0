// Stand-in for Windows.Storage.Provider.StorageProviderSyncRootManager of the Windows Runtime:
// registrations are kept where Windows keeps them, under the SyncRootManager registry key
// (here in the current user's hive, which Mono provides).
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;

namespace Windows.Storage.Provider;

public static class StorageProviderSyncRootManager
{
    public const string SyncRootManagerKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\SyncRootManager";

    public static void Register(StorageProviderSyncRootInfo syncRootInformation)
    {
        if (string.IsNullOrEmpty(syncRootInformation.Id) || syncRootInformation.Path is null)
        {
            throw new ArgumentException("A sync root needs an id and a folder.", nameof(syncRootInformation));
        }

        using var key = Registry.CurrentUser.CreateSubKey(SyncRootManagerKey + "\\" + syncRootInformation.Id);
        // Mono's registry folds key names to lower case, so the id is kept as a value as well.
        key.SetValue("Id", syncRootInformation.Id);
        key.SetValue("DisplayNameResource", syncRootInformation.DisplayNameResource);
        key.SetValue("IconResource", syncRootInformation.IconResource);
        key.SetValue("Version", syncRootInformation.Version);
        key.SetValue("Path", syncRootInformation.Path.Path);
    }

    public static void Unregister(string id)
    {
        using var root = Registry.CurrentUser.OpenSubKey(SyncRootManagerKey, true);
        if (root?.OpenSubKey(id) is null)
        {
            throw new FileNotFoundException("No sync root is registered with this id.", id);
        }

        root.DeleteSubKeyTree(id);
    }

    public static IReadOnlyList<StorageProviderSyncRootInfo> GetCurrentSyncRoots()
    {
        var result = new List<StorageProviderSyncRootInfo>();
        using var root = Registry.CurrentUser.OpenSubKey(SyncRootManagerKey, false);
        foreach (var id in root?.GetSubKeyNames() ?? Array.Empty<string>())
        {
            var info = Read(root!, id);
            if (info != null)
            {
                result.Add(info);
            }
        }

        return result;
    }

    /// <exception cref="ArgumentException">The id is not registered.</exception>
    public static StorageProviderSyncRootInfo GetSyncRootInformationForId(string id)
    {
        using var root = Registry.CurrentUser.OpenSubKey(SyncRootManagerKey, false);
        return (root is null ? null : Read(root, id)) ?? throw new ArgumentException($"No sync root is registered with id '{id}'.", nameof(id));
    }

    /// <exception cref="ArgumentException">The folder is not in a registered sync root.</exception>
    public static StorageProviderSyncRootInfo GetSyncRootInformationForFolder(IStorageFolder folder)
    {
        foreach (var info in GetCurrentSyncRoots())
        {
            var rootPath = info.Path!.Path.TrimEnd('\\', '/');
            if (folder.Path.Equals(rootPath, StringComparison.OrdinalIgnoreCase)
                || folder.Path.StartsWith(rootPath + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
            {
                return info;
            }
        }

        throw new ArgumentException($"'{folder.Path}' is not in a sync root.", nameof(folder));
    }

    private static StorageProviderSyncRootInfo? Read(RegistryKey root, string id)
    {
        using var key = root.OpenSubKey(id, false);
        if (key?.GetValue("Path") is not string path)
        {
            return null;
        }

        return new StorageProviderSyncRootInfo
        {
            Id = key.GetValue("Id") as string ?? id,
            Path = new RegisteredFolder(path),
            DisplayNameResource = key.GetValue("DisplayNameResource") as string ?? string.Empty,
            IconResource = key.GetValue("IconResource") as string ?? string.Empty,
            Version = key.GetValue("Version") as string ?? string.Empty
        };
    }

    private sealed class RegisteredFolder : IStorageFolder
    {
        public RegisteredFolder(string path)
        {
            Path = path;
            Name = System.IO.Path.GetFileName(path.TrimEnd('\\', '/'));
        }

        public string Name { get; }

        public string Path { get; }
    }
}
