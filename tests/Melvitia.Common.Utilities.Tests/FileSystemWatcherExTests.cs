using System;
using System.IO;
using System.Threading;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.IO;
using Xunit;

namespace Melvitia.Common.Utilities.Tests;

public class FileSystemWatcherExTests
{
    [Fact]
    public void Created_IsRaisedWithThePathOfANewFile_InAFolderMadeAfterTheWatcher()
    {
        var folder = Path.Combine(Path.GetTempPath(), "fswex-" + Guid.NewGuid().ToString("N"));
        try
        {
            using var watcher = new FileSystemWatcherExFactory().Create(folder);
            Directory.CreateDirectory(folder);
            using var created = new ManualResetEventSlim();
            string? reported = null;
            watcher.Created += (sender, e) =>
            {
                reported = e.FullPath;
                created.Set();
            };
            watcher.EnableRaisingEvents = true;

            var file = Path.Combine(folder, "new.txt");
            File.WriteAllText(file, "x");

            Assert.True(created.Wait(TimeSpan.FromSeconds(20)));
            Assert.Equal(file, reported);
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }
}
