using System.IO;
using JALVIREX.Providers;
using JALVIREX.Providers.Log;
using Xunit;

namespace JALVIREX.SDK.Common.Tests
{
    public class BlockFilterCfgMgrTests
    {
        /// <summary>
        /// A block written without a GUID does not keep the other blocks of the file from loading.
        /// </summary>
        [Fact]
        public void BlockWithoutGuidDoesNotStopTheFileLoading()
        {
            var file = Path.GetTempFileName();
            File.WriteAllText(file, "<FilterConfig><DWG><Block Name=\"DOOR\" /><Block Name=\"TITLE\" GUID=\"{AB12}\" /></DWG></FilterConfig>");
            try
            {
                var cfgMgr = new BlockFilterCfgMgr(new Logging(new NullLogger()), file);

                Assert.Equal("TITLE", cfgMgr.GetBlockFilterByGuid("{AB12}").BlockName);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
