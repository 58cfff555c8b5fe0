using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.Common.Algorithms;
using Autodesk.Common.Exceptions;
using Autodesk.Common.Exceptions.ErrorReporting;
using Autodesk.Common.Globalize;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Xunit;

namespace Autodesk.Common.Tests;

public class CommonRulesTests
{
    [Fact]
    public void Crc32MatchesTheStandardCheckValue()
    {
        var file = Path.GetTempFileName();
        System.IO.File.WriteAllText(file, "123456789");
        Assert.Equal(unchecked((int)0xCBF43926), Checksum.CalculateCrc32(file));
        System.IO.File.Delete(file);
    }

    [Fact]
    public async Task QueueHoldsEachWaitingItemOnceInOrder()
    {
        var queue = new DistinctConcurrentQueue<string>(StringComparer.OrdinalIgnoreCase);
        queue.Enqueue(new[] { "a", "b", "A" });
        Assert.Equal(2, queue.Count);
        Assert.Equal("a", await queue.DequeueAsync());
        Assert.True(queue.Enqueue("a"));
        Assert.Equal("b", await queue.DequeueAsync());
    }

    [Fact]
    public void MissingValueNamesItselfAndTheMethod()
    {
        string? value = null;
        var e = Assert.Throws<MissingDependencyException>(() => value.GetNonNullOrThrow("setting", "Load"));
        Assert.Equal("'setting' is missing in Load.", e.Message);
        Assert.Equal(3, ((int?)3).GetNonNullOrThrow("count"));
    }

    [Theory]
    [InlineData(CultureAssignment.UseApplicationCulture, "ja-JP", "en-US")]
    [InlineData(CultureAssignment.UseSpecifiedCulture, "ja-JP", "ja-JP")]
    [InlineData(CultureAssignment.CustomOverrides, " ", "en-US")]
    [InlineData(CultureAssignment.CustomOverrides, "not-a-culture-xx", "en-US")]
    public void CultureSettingsChooseTheNamedCultureOrTheApplications(CultureAssignment assignment, string name, string expected)
    {
        var settings = new LanguageCultureSettings(assignment) { SpecifiedCultureName = name };
        Assert.Equal(expected, settings.Resolve(CultureInfo.GetCultureInfo("en-US")).Name);
    }

    [Fact]
    public void PerformanceLogWritesOnceWithItsDuration()
    {
        var logger = new RecordingLogger();
        var log = new PerformanceLog(logger, LogType.Info, null!, null!, "Done {Name}", "x");
        log.AddCustomProperties(new KeyValuePair<string, string>("k", "v"));
        log.Dispose();
        log.Dispose();

        var entry = Assert.Single(logger.Entries);
        Assert.Equal("Done {Name}", entry.Template);
        Assert.Contains(entry.Properties, p => p.Key == "k");
        Assert.Contains(entry.Properties, p => p.Key == PerformanceLog.ElapsedMillisecondsProperty);
    }

    [Fact]
    public void TempDirectoryIsDeletedOnDispose()
    {
        string path;
        using (var directory = new TempDirectory("test"))
        {
            path = directory.FullName;
            System.IO.File.WriteAllText(Path.Combine(path, "a.txt"), "x");
            new FileInfo(Path.Combine(path, "a.txt")).IsReadOnly = true;
        }
        Assert.False(System.IO.Directory.Exists(path));
    }

    private sealed class RecordingLogger : ILogger
    {
        public List<(string Template, List<KeyValuePair<string, string>> Properties)> Entries { get; } = new();

        public void Log(LogType logType, string messageTemplate, params object[] propertyValues) => Log(logType, null!, null!, null!, messageTemplate, propertyValues);

        public void Log(LogType logType, IEnumerable<KeyValuePair<string, string>> customProperties, string messageTemplate, params object[] propertyValues) => Log(logType, null!, customProperties, null!, messageTemplate, propertyValues);

        public void Log(LogType logType, IEnumerable<string> tags, IEnumerable<KeyValuePair<string, string>> customProperties, string messageTemplate, params object[] propertyValues) => Log(logType, tags, customProperties, null!, messageTemplate, propertyValues);

        public void Log(LogType logType, IEnumerable<string> tags, IEnumerable<KeyValuePair<string, string>> customProperties, Exception ex, string messageTemplate, params object[] propertyValues) =>
            Entries.Add((messageTemplate, customProperties?.ToList() ?? new List<KeyValuePair<string, string>>()));

        public IPerformanceLog CreatePerformanceLog(LogType logType, IEnumerable<string> tags, IEnumerable<KeyValuePair<string, string>> customProperties, string messageTemplate, params object[] propertyValues) =>
            new PerformanceLog(this, logType, tags, customProperties, messageTemplate, propertyValues);

        public ILogger CreateContextLogger(IEnumerable<string> tags, IEnumerable<KeyValuePair<string, string>>? contextProperties = null) => this;

        public ILogger MergeLoggers(ILogger sourceLogger) => this;
    }
}
