using System.IO;
using JALVIREX.AddIns.Contracts;
using JALVIREX.AddIns.FileOperationProviders.Showcase;
using JALVIREX.SDK.UnitTest.NetStandard.DataType;
using JALVIREX.SDK.UnitTest.NetStandard.ProviderTests;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace JALVIREX.SDK.UnitTest.Tests
{
    [TestClass]
    public class ShowcaseProviderTests
    {
        private static ServiceProviderBasedProviderFileReferenceServiceTestTemplate Template() =>
            new ServiceProviderBasedProviderFileReferenceServiceTestTemplate(ProviderTestFiles.BuildProvider((sc, a) => sc.AddShowcaseProvider(a)));

        [TestMethod]
        public void GetReferences_ListsTheDataFolderRecursively()
        {
            var dir = ProviderTestFiles.NewFolder();
            var scene = ProviderTestFiles.Write(dir, "scene.a3s", "scene");
            var texture = ProviderTestFiles.Write(dir, "scene-files/texture.png", "png");
            var material = ProviderTestFiles.Write(dir, "scene-files/materials/paint.xml", "<m/>");
            var xml = ProviderTestFiles.WriteGetRefBaseline(scene,
                new FileReference("1", new PathObject("scene-files/texture.png"), new PathObject(texture), null, UpdateSupport.False, null),
                new FileReference("2", new PathObject("scene-files/materials/paint.xml"), new PathObject(material), null, UpdateSupport.False, null));

            Template().GetReferencesTest(xml);
        }

        [TestMethod]
        public void UpdateReferences_IsNotSupported()
        {
            var dir = ProviderTestFiles.NewFolder();
            var scene = ProviderTestFiles.Write(dir, "scene.a3s", "scene");

            Template().UpdateReferencesTest(scene, new IFileReferenceIn[0], null, out var updated, out _, out var ex);

            // The provider's NotSupportedException reaches the caller in its transport form.
            Assert.IsNotNull(ex);
            Assert.AreEqual(0, updated.Length);
        }
    }
}
