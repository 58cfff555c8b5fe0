using System;
using System.IO;
using Melvitia.Common.Utilities.FileCollector;
using Melvitia.Common.Utilities.Reset.Utils;
using Xunit;

namespace Melvitia.Common.Utilities.Tests;

public sealed class FileCollectorTests : IDisposable
{
    private readonly string _root = Path.Combine(Path.GetTempPath(), "mcu-fc-" + Guid.NewGuid().ToString("N"));

    public FileCollectorTests() => Directory.CreateDirectory(_root);

    public void Dispose() => FolderOperations.DeleteFolder(_root);

    private sealed class Failing : IFileCollector
    {
        public void CollectTo(string directoryFullPath) => throw new FileCollectorException("no", null);
    }

    [Fact]
    public void Collectors_CopyIntoSubfoldersAndReportAllFailuresAtTheEnd()
    {
        var logs = Path.Combine(_root, "logs");
        Directory.CreateDirectory(Path.Combine(logs, "old"));
        File.WriteAllText(Path.Combine(logs, "old", "a.log"), "a");
        var target = Path.Combine(_root, "out");

        var all = new FileCollectors(new Failing(), new FolderFileCollector(logs).ToSubdirectory("Logs"), new Failing());
        var ex = Assert.Throws<AggregateException>(() => all.CollectTo(target));

        Assert.Equal(2, ex.InnerExceptions.Count);
        Assert.Equal("a", File.ReadAllText(Path.Combine(target, "Logs", "old", "a.log")));
    }
}
