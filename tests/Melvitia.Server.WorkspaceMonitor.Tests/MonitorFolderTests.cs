using System;
using System.IO;
using Autodesk.Common.IO;
using Xunit;

namespace Melvitia.Server.WorkspaceMonitor.Tests;

public class MonitorFolderTests
{
    [Fact]
    public void AFileIsWatchedThroughItsFolderAndRecursionMarksThePath()
    {
        var folder = Path.Combine(Path.GetTempPath(), "wsm-folder-" + Guid.NewGuid().ToString("N"));
        var recursive = new MonitorFolder(new FolderPath(Path.Combine(folder, "plan.dwg")), true);
        var flat = new MonitorFolder(new FolderPath(folder), false);

        Assert.Equal(folder, recursive.Path.Value);
        Assert.Equal(folder + "*", recursive.MonitorPath);
        Assert.Equal(folder, flat.MonitorPath);
        Assert.NotEqual(recursive, flat);
        Assert.Equal(flat, new MonitorFolder(new FolderPath(folder.ToUpperInvariant()), false));
    }
}
