using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.Common.Logging;
using Autodesk.DesktopConnector.DataSources.API.Common;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSourceBridge;
using Xunit;
using DataSourceInformation = Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSourceBridge.DataSourceInformation;
using FilePath = Autodesk.Common.IO.FilePath;
using RelativePath = Autodesk.Common.IO.RelativePath;

namespace Autodesk.DesktopConnector.DataSources.API.Tests
{
    /// <summary>
    /// The bridge's local state of a workspace copy, read from what the workspace reports about
    /// the copy and what the primary data source says about its version.
    /// </summary>
    public sealed class DriveDataSourceBridgeTests
    {
        private static readonly DateTime Created = new DateTime(2024, 3, 1, 8, 0, 0, DateTimeKind.Utc);
        private static readonly DateTime Modified = new DateTime(2024, 3, 2, 8, 0, 0, DateTimeKind.Utc);

        private readonly Bridge _bridge = new Bridge();
        private readonly ExecutionContext _context = new ExecutionContext(IntPtr.Zero, "state", Guid.NewGuid(), null);

        public DriveDataSourceBridgeTests()
        {
            _bridge.Initialize(_context, NoOpLogger.Instance);
        }

        private static Item File(string id, DateTime lastModified) =>
            new Item(id, "plan.dwg", new RelativePath(@"Project\plan.dwg"), lastModified, Created, false);

        private static Item Copy(string fileName, string checksum = null)
        {
            var item = File("ws-1", Modified);
            var state = new List<StringProperty>
            {
                new StringProperty("OriginalLastModifiedDate", Modified.ToString("o", CultureInfo.InvariantCulture)),
                new StringProperty("OriginalCreateDate", Created.ToString("o", CultureInfo.InvariantCulture)),
                new StringProperty("FileName", fileName),
            };
            if (checksum != null)
            {
                state.Add(new StringProperty("OriginalChecksum", checksum));
            }

            item.State = state;
            return item;
        }

        [Theory]
        [InlineData(VersionInformation.LatestVersion, LocalState.Cached)]
        [InlineData(VersionInformation.ModifiedLatestVersion, LocalState.Modified)]
        [InlineData(VersionInformation.OlderVersion, LocalState.Stale)]
        [InlineData(VersionInformation.ModifiedOlderVersion, LocalState.Conflict)]
        [InlineData(VersionInformation.Unknown, LocalState.Error)]
        public void WorkspaceCopy_TakesItsStateFromThePrimaryVersion(VersionInformation version, LocalState expected)
        {
            var primary = new Source { Version = version };
            var workspace = new Source { Items = { Copy("plan.dwg") } };

            var state = _bridge.GetLocalState(_context, primary, File("p-1", Modified), workspace, File("ws-1", Modified));

            Assert.Equal(expected, state);
            Assert.Equal("plan.dwg", primary.AskedFor);
            Assert.Equal(bool.TrueString, workspace.Context.GetAdditionalInstructionsPropertyByName("AdjustForCFile").Value);
        }

        [Fact]
        public void ModifiedCopyWithItsOriginalContent_CountsAsCached()
        {
            var path = Path.GetTempFileName();
            try
            {
                System.IO.File.WriteAllText(path, "unchanged");
                var checksum = Autodesk.Common.Algorithms.Checksum.CalculateCrc32(path).ToString(CultureInfo.InvariantCulture);
                var primary = new Source { Version = VersionInformation.ModifiedLatestVersion };

                Assert.Equal(LocalState.Cached, _bridge.GetLocalState(_context, primary, File("p-1", Modified),
                    new Source { Items = { Copy(path, checksum) } }, File("ws-1", Modified)));

                System.IO.File.WriteAllText(path, "edited");
                Assert.Equal(LocalState.Modified, _bridge.GetLocalState(_context, primary, File("p-1", Modified),
                    new Source { Items = { Copy(path, checksum) } }, File("ws-1", Modified)));
            }
            finally
            {
                System.IO.File.Delete(path);
            }
        }

        [Fact]
        public void MissingItems_GiveNewNotCachedOrNotApplicable()
        {
            var source = new Source();
            Assert.Equal(LocalState.New, _bridge.GetLocalState(_context, source, null, source, File("ws-1", Modified)));
            Assert.Equal(LocalState.NotCached, _bridge.GetLocalState(_context, source, File("p-1", Modified), source, null));
            Assert.Equal(LocalState.NotApplicable, _bridge.GetLocalState(_context, source, null, source, null));
        }

        [Fact]
        public void CopyWithoutOriginalDates_IsAnError()
        {
            var copy = File("ws-1", Modified);
            copy.State = new[] { new StringProperty("FileName", "plan.dwg") };

            Assert.Equal(LocalState.Error, _bridge.GetLocalState(_context, new Source(), File("p-1", Modified),
                new Source { Items = { copy } }, File("ws-1", Modified)));
        }

        private sealed class Bridge : DriveDataSourceBridge
        {
            public override string RequestIdName => "Test";

            public override bool SupportsDataSources(ExecutionContext executionContext, DataSourceInformation source, DataSourceInformation destination, BridgeOperation bridgeOperation) => true;
        }

        private sealed class Source : IDriveDataSource
        {
            public List<Item> Items { get; } = new List<Item>();

            public VersionInformation Version { get; set; }

            public ExecutionContext Context { get; private set; }

            public string AskedFor { get; private set; }

            public IEnumerable<Item> GetItemsByPaths(ExecutionContext executionContext, IEnumerable<RelativePath> paths)
            {
                Context = executionContext;
                return Items.ToArray();
            }

            public VersionInformation GetVersionInformation(ExecutionContext executionContext, Item item, FilePath localFileName, DateTime versionIdentityCreateDate,
                DateTime versionIdentityLastModifiedDate, DateTime currentLastModifiedDate, IEnumerable<StringProperty> versionIdentityProperties)
            {
                AskedFor = localFileName.Value;
                return Version;
            }

            public DataSourceInformation GetInformation() => throw new NotSupportedException();

            public IEnumerable<StringProperty> ExecuteMethod(ExecutionContext executionContext, string method, IEnumerable<StringProperty> parameters) => throw new NotSupportedException();
        }
    }
}
