using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Common.Logging;
using Melvitia.AddIns.Host.Maf.Currency;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using Xunit;
using Views = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;

namespace Melvitia.AddIns.Host.Maf.Tests
{
    public class HostViewConversionTests
    {
        [Fact]
        public void Drive_TakesTheAddInsDriveWithItsPropertiesAndSettings()
        {
            var size = new Views.PropertyDefinition("Size", "{0} KB", Views.DataType.Long, Views.DataType.String, true, new[] { new Views.DerivedPropertyId("Bytes") });
            var name = new Views.PropertyDefinition("Name", null, Views.DataType.String, Views.DataType.String, false, null);
            var view = new Views.Drive("Projects", "user1", new[] { size, name }, new[] { name }, new[] { size }, null,
                new[] { new Views.KeyValuePair("Region", "EMEA") }, null, null, true, new Views.FolderPath(string.Empty), "root-1");

            var drive = new Drive(view);

            Assert.Equal("Projects", drive.DisplayName);
            Assert.Equal("user1", drive.UserId);
            Assert.Equal(new[] { "Size", "Name" }, drive.AvailableProperties.Select(p => p.Id));
            var sizeDefinition = drive.AvailableProperties.First();
            Assert.Equal(PropertyDataType.Long, sizeDefinition.ValueDataType);
            Assert.Equal(new[] { "Bytes" }, sizeDefinition.DerivedPropertyIds);
            Assert.Empty(drive.AvailableProperties.Last().DerivedPropertyIds);
            Assert.Equal(new[] { "Name" }, drive.DefaultActivePropertyIds);
            Assert.Equal("Size", Assert.Single(drive.TooltipProperties).Id);
            Assert.Empty(drive.DetailsPanelProperties);
            Assert.Equal(new KeyValuePair<string, string>("Region", "EMEA"), Assert.Single(drive.Settings));
            Assert.True(drive.Hidden);
            Assert.Null(drive.WorkspaceLocation);
            Assert.Equal("root-1", drive.RootId);
        }

        [Fact]
        public void CoreLogger_LogsAnAddInsExceptionAsExpectedOnlyWhenItCarriesExpectedExceptionProperties()
        {
            var logger = new RecordingLogger();
            var coreLogger = new CoreLogger<string>("factory", logger, Guid.Empty, "Disk");

            coreLogger.Log(Views.LogType.Error, new[] { new Views.Identifier("Sync") },
                new[] { new Views.KeyValuePair("Exception", "quota reached"), new Views.KeyValuePair("ExpectedException.Code", "Q1") },
                "Upload of {File} failed", new[] { new Views.Identifier("a.dwg") });
            coreLogger.Log(Views.LogType.Warning, new Views.Identifier[0],
                new[] { new Views.KeyValuePair("Exception", "disk broke") }, "Read failed", null);
            coreLogger.Log(Views.LogType.Information, new Views.Identifier[0], new Views.KeyValuePair[0], "Started", null);

            Assert.Equal(3, logger.Entries.Count);
            var expected = Assert.IsType<ExpectedAddInException<string>>(logger.Entries[0].Exception);
            Assert.Equal("quota reached", expected.InnerException.Message);
            Assert.Equal(LogType.Error, logger.Entries[0].LogType);
            Assert.Equal(new[] { "Sync" }, logger.Entries[0].Tags);
            Assert.Equal(new object[] { "a.dwg" }, logger.Entries[0].PropertyValues);
            var unexpected = Assert.IsType<AddInException<string>>(logger.Entries[1].Exception);
            Assert.Equal("disk broke", unexpected.Message);
            Assert.Equal(LogType.Warning, logger.Entries[1].LogType);
            Assert.Null(logger.Entries[2].Exception);
        }

        private sealed class RecordingLogger : ILogger
        {
            public List<(LogType LogType, string[] Tags, Exception Exception, object[] PropertyValues)> Entries { get; } = new();

            public void Log(LogType logType, string messageTemplate, params object[] propertyValues) => Log(logType, null, null, null, messageTemplate, propertyValues);

            public void Log(LogType logType, IEnumerable<KeyValuePair<string, string>> customProperties, string messageTemplate, params object[] propertyValues) => Log(logType, null, customProperties, null, messageTemplate, propertyValues);

            public void Log(LogType logType, IEnumerable<string> tags, IEnumerable<KeyValuePair<string, string>> customProperties, string messageTemplate, params object[] propertyValues) => Log(logType, tags, customProperties, null, messageTemplate, propertyValues);

            public void Log(LogType logType, IEnumerable<string> tags, IEnumerable<KeyValuePair<string, string>> customProperties, Exception ex, string messageTemplate, params object[] propertyValues) =>
                Entries.Add((logType, tags?.ToArray(), ex, propertyValues));

            public IPerformanceLog CreatePerformanceLog(LogType logType, IEnumerable<string> tags, IEnumerable<KeyValuePair<string, string>> customProperties, string messageTemplate, params object[] propertyValues) => throw new NotSupportedException();

            public ILogger CreateContextLogger(IEnumerable<string> tags, IEnumerable<KeyValuePair<string, string>> contextProperties = null) => this;

            public ILogger MergeLoggers(ILogger sourceLogger) => this;
        }
    }
}
