using JALVIREX.AddIns.Contracts;
using JALVIREX.AddIns.FileOperationProviders.OMV;
using JALVIREX.SDK.UnitTest.NetStandard.ProviderTests;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace JALVIREX.SDK.UnitTest.Tests
{
    [TestClass]
    public class OMVProviderTests
    {
        private static ServiceProviderBasedProviderFileReferenceServiceTestTemplate Template() =>
            new ServiceProviderBasedProviderFileReferenceServiceTestTemplate(ProviderTestFiles.BuildProvider((sc, a) => sc.AddOMVProvider(a)));

        [TestMethod]
        public void GetReferences_FindsNamedFilesInTheSameFolder()
        {
            var dir = ProviderTestFiles.NewFolder();
            ProviderTestFiles.Write(dir, "part.stp", "cad");
            ProviderTestFiles.Write(dir, "path.cl", "cl");
            var omv = ProviderTestFiles.Write(dir, "job.omv", "CADFILENAME part.stp\nCLDATAFILENAME path.cl\nSETTINGSFILENAME missing.set\n");
            var xml = ProviderTestFiles.WriteGetRefBaseline(omv,
                ProviderTestFiles.Ref("CADFILENAME", "part.stp", UpdateSupport.False),
                ProviderTestFiles.Ref("CLDATAFILENAME", "path.cl", UpdateSupport.False));

            Template().GetReferencesTest(xml);
        }

        [TestMethod]
        public void SupportsUpdate_IsFalse()
        {
            Template().SupportUpdateTest(false);
        }
    }
}
