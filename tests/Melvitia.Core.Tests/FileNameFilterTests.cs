using System.IO;
using System.Linq;
using Autodesk.Common.IO;
using Melvitia.Core.Filter;
using Xunit;

namespace Melvitia.Core.Tests
{
    public class FileNameFilterTests
    {
        private static SyncFilter CreateSyncFilter() =>
            new SyncFilter(new FilenameSyncFilter(ServiceCollectionExtensions.CreateFilenameFilters().Append(new ExtensionFilter())));

        [Theory]
        [InlineData("~$Budget.xlsx")]
        [InlineData("1A2B3C4D")]
        [InlineData("Plan.sv$")]
        [InlineData("Plan.ac$")]
        [InlineData("atmp1234")]
        [InlineData("Pump.fth.bak")]
        [InlineData("scratch.tmp")]
        public void Temporary_files_are_kept_out_of_sync(string name)
        {
            Assert.True(CreateSyncFilter().AvoidSync(new FilePath(Path.Combine(Path.GetTempPath(), "Work", name))));
        }

        [Theory]
        [InlineData("Budget.xlsx")]
        [InlineData("Plan.dwg")]
        [InlineData("notes.bak")]
        [InlineData("README")]
        public void Ordinary_files_are_synced(string name)
        {
            Assert.False(CreateSyncFilter().AvoidSync(new FilePath(Path.Combine(Path.GetTempPath(), "Work", name))));
        }
    }
}
