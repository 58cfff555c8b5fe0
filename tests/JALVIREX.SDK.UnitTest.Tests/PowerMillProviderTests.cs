using JALVIREX.AddIns.Contracts;
using JALVIREX.AddIns.FileOperationProviders.PowerMill;
using JALVIREX.SDK.UnitTest.NetStandard.ProviderTests;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace JALVIREX.SDK.UnitTest.Tests
{
    [TestClass]
    public class PowerMillProviderTests
    {
        private static ServiceProviderBasedProviderFileReferenceServiceTestTemplate Template() =>
            new ServiceProviderBasedProviderFileReferenceServiceTestTemplate(ProviderTestFiles.BuildProvider((sc, a) => sc.AddPowerMillProvider(a)));

        [TestMethod]
        public void GetReferences_ListsTheProjectFolderButNotItsControlFiles()
        {
            var dir = ProviderTestFiles.NewFolder();
            var project = ProviderTestFiles.Write(dir, "job.pmlprj", "project");
            ProviderTestFiles.Write(dir, "lockfile", "");
            ProviderTestFiles.Write(dir, "block.pmlent", "entity");
            ProviderTestFiles.Write(dir, "settings.pmldat", "data");
            ProviderTestFiles.Write(dir, "model.stl", "solid");
            var xml = ProviderTestFiles.WriteGetRefBaseline(project,
                ProviderTestFiles.Ref("pmlent1", "block.pmlent", UpdateSupport.True),
                ProviderTestFiles.Ref("settings", "settings.pmldat", UpdateSupport.True),
                ProviderTestFiles.Ref("stl1", "model.stl", UpdateSupport.True));

            Template().GetReferencesTest(xml);
        }

        [TestMethod]
        public void UpdateReferences_ReportsEachProjectFileUpdatedWithoutWritingIt()
        {
            var dir = ProviderTestFiles.NewFolder();
            var project = ProviderTestFiles.Write(dir, "job.pmlprj", "project");
            var entity = ProviderTestFiles.Write(dir, "block.pmlent", "entity");

            Template().UpdateReferencesTest(project, new IFileReferenceIn[0], null, out var updated, out _, out var ex);

            Assert.IsNull(ex);
            Assert.AreEqual(1, updated.Length);
            Assert.AreEqual("pmlent1", updated[0].Reference.RefId);
            Assert.AreEqual(FileState.Updated, updated[0].Status);
            Assert.AreEqual("entity", System.IO.File.ReadAllText(entity));
        }
    }
}
