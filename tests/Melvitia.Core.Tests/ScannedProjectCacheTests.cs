using System.IO;
using Autodesk.Common.IO;
using Xunit;

namespace Melvitia.Core.Tests
{
    public class ScannedProjectCacheTests
    {
        [Fact]
        public void ClearAllRecordsForgetsEveryScannedProject()
        {
            IScannedProjectCache cache = new ScannedProjectCache();
            var first = new FolderPath(Path.Combine(Path.GetTempPath(), "ProjectA"));
            var second = new FolderPath(Path.Combine(Path.GetTempPath(), "ProjectB"));
            cache.RecordFullScanForPath(first);
            cache.RecordFullScanForPath(second);

            cache.ClearAllRecords();

            Assert.False(cache.HadFullScanForPath(first));
            Assert.False(cache.HadFullScanForPath(second));
        }
    }
}
