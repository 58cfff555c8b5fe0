using System;
using System.IO;
using System.Linq;
using Melvitia.Common.Utilities.Reset.Utils;
using Melvitia.Common.Windows;
using Melvitia.Common.Windows.Utilities.Reset.Utils;
using Microsoft.Win32;
using Xunit;

namespace Melvitia.Common.Windows.Tests;

public sealed class ResetStepsTests : IDisposable
{
    private readonly string _root = Path.Combine(Path.GetTempPath(), "mcw-tests-" + Guid.NewGuid().ToString("N"));
    private readonly string _hivePath = @"Software\MelvitiaResetTests\" + Guid.NewGuid().ToString("N");
    private readonly ResetLocations _locations;

    public ResetStepsTests()
    {
        Directory.CreateDirectory(_root);
        _locations = new ResetLocations(_root);
    }

    public void Dispose()
    {
        FolderOperations.DeleteFolder(_root);
        Registry.CurrentUser.DeleteSubKeyTree(_hivePath, false);
    }

    private static void Touch(string path, string text = "x")
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        File.WriteAllText(path, text);
    }

    [Fact]
    public void Database_PreflightRenamesAsideAndTheResetDeletesTheRenamedFolders()
    {
        var data = _locations.DatabaseFolders.Single();
        Touch(Path.Combine(data, "store.db"));
        var resetter = new DatabaseResetter(_locations);

        var preflight = resetter.RunDatabaseResetPreflightCheck();
        Assert.Empty(preflight.RenameFailedDatabaseDirectories);
        var aside = preflight.RenamedDatabaseDirectories[data];
        Assert.False(Directory.Exists(data));
        Assert.True(File.Exists(Path.Combine(aside, "store.db")));

        var reset = resetter.RunDatabaseReset();
        Assert.Equal(new[] { data }, reset.RemovedDatabaseDirectories);
        Assert.False(Directory.Exists(aside));
    }

    [Fact]
    public void Config_DeletesOnlyTheProgramsSettingsFolders()
    {
        var settings = Path.Combine(_locations.VendorFolder, "DesktopConnector.Applications.Tray.exe_Url_abc", "1.0", "user.config");
        var other = Path.Combine(_locations.VendorFolder, "OtherProgram.exe_Url_abc", "user.config");
        Touch(settings);
        Touch(other);

        var result = new ConfigResetter(_locations).RunConfigReset();

        Assert.Single(result.RemovedDirectories);
        Assert.False(File.Exists(settings));
        Assert.True(File.Exists(other));
    }

    [Fact]
    public void Workspace_EmptiesTheRecordedWorkspacesAndForgetsThem()
    {
        var workspace = Path.Combine(_root, "DC");
        Touch(Path.Combine(workspace, "Project", "model.ipt"));
        var registry = new MelvitiaRegistry(Registry.CurrentUser.CreateSubKey(_hivePath));
        registry.SetMelvitiaWorkspacePaths(new[] { workspace, Path.Combine(_root, "gone") });

        var result = new WorkspaceResetter(registry).RunWorkspaceReset();

        Assert.Equal(new[] { workspace }, result.WorkspacesCleared);
        Assert.True(Directory.Exists(workspace));
        Assert.Empty(Directory.EnumerateFileSystemEntries(workspace));
        Assert.Empty(registry.GetMelvitiaWorkspacePaths());
    }

    [Fact]
    public void Reconnect_StagesTheSubscribedProjectsOrClearsAStaleList()
    {
        Touch(_locations.SubscriptionListFile, "[\"p1\",\"p2\"]");
        var stager = new SubscriptionListReconnectStager(_locations);

        Assert.Equal(new[] { "p1", "p2" }, stager.RunSubscriptionListReconnect(true));
        Assert.True(File.Exists(_locations.SubscriptionImportFile));

        Assert.Empty(stager.RunSubscriptionListReconnect(false));
        Assert.False(File.Exists(_locations.SubscriptionImportFile));
    }

    [Fact]
    public void ShellExtensions_RemovesTheProductsClassKeysOnly()
    {
        var hive = Registry.CurrentUser.CreateSubKey(_hivePath);
        using (var ours = hive.CreateSubKey(ShellExtensionResetter.ClassesKey + @"\{11111111-0000-0000-0000-000000000000}\InprocServer32"))
        {
            ours.SetValue("Class", "Melvitia.ShellExtension.DragDrop");
        }

        using (var other = hive.CreateSubKey(ShellExtensionResetter.ClassesKey + @"\{22222222-0000-0000-0000-000000000000}"))
        {
            other.SetValue(null, "Other.Extension");
        }

        var resetter = new ShellExtensionResetter(hive);
        string? deleting = null;
        resetter.DeletingRegistryKey += key => deleting = key;

        var result = resetter.RunShellExtensionReset();

        Assert.Equal("Melvitia.ShellExtension.DragDrop", result.RemovedRegistryKeys.Single().Value);
        Assert.EndsWith("{11111111-0000-0000-0000-000000000000}", deleting);
        using var classes = hive.OpenSubKey(ShellExtensionResetter.ClassesKey);
        Assert.Equal(new[] { "{22222222-0000-0000-0000-000000000000}" }, classes!.GetSubKeyNames());
    }

    [Fact]
    public void SyncRoots_UnregistersOnlyTheCurrentUsersProductRoots()
    {
        var syncRoot = new MelvitiaSyncRoot("S-1-5-21-test");
        var provider = new StorageProvider();
        var folder = provider.GetFolderFromPathAsync(_root).GetAwaiter().GetResult();
        var ours = "DesktopConnector!" + Guid.NewGuid().ToString("N") + "!S-1-5-21-test!User";
        var others = "DesktopConnector!" + Guid.NewGuid().ToString("N") + "!S-1-5-21-other!User";
        provider.RegisterSyncRoot(new global::Windows.Storage.Provider.StorageProviderSyncRootInfo { Id = ours, Path = folder, DisplayNameResource = "Project" });
        provider.RegisterSyncRoot(new global::Windows.Storage.Provider.StorageProviderSyncRootInfo { Id = others, Path = folder });
        try
        {
            var result = new SyncRootResetter(provider, syncRoot).RunSyncRootReset();

            Assert.Equal("Project", result.RemovedSyncRoots.Single().DisplayNameResource);
            Assert.DoesNotContain(provider.GetCurrentSyncRoots(), r => r.Id == ours);
            Assert.Contains(provider.GetCurrentSyncRoots(), r => r.Id == others);
        }
        finally
        {
            provider.UnregisterSyncRoot(others);
        }
    }
}
