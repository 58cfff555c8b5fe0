using System.IO;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace JALVIREX.SDK.UnitTest.Tests
{
    [TestClass]
    public static class TestRunCleanup
    {
        [AssemblyCleanup]
        public static void RemoveTestFiles()
        {
            if (Directory.Exists(ProviderTestFiles.RunFolder))
                Directory.Delete(ProviderTestFiles.RunFolder, true);
        }
    }
}
