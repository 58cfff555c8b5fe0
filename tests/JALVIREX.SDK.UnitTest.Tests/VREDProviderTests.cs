using System;
using System.IO;
using System.Text;
using JALVIREX.AddIns.Contracts;
using JALVIREX.AddIns.FileOperationProviders.VRED;
using JALVIREX.SDK.UnitTest.NetStandard.DataType;
using JALVIREX.SDK.UnitTest.NetStandard.ProviderTests;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace JALVIREX.SDK.UnitTest.Tests
{
    [TestClass]
    public class VREDProviderTests
    {
        private static ServiceProviderBasedProviderFileReferenceServiceTestTemplate Template() =>
            new ServiceProviderBasedProviderFileReferenceServiceTestTemplate(ProviderTestFiles.BuildProvider((sc, a) => sc.AddVREDProvider(a)));

        /// <summary>
        /// Appends the metadata trailer a VRED scene carries: header, RC4-coded XML, and a last
        /// header holding the size of the whole block.
        /// </summary>
        private static string WriteScene(string dir, string name, string referenceLines)
        {
            var xml = "<Meta><AssemblyFileReferences>" + Convert.ToBase64String(Encoding.UTF8.GetBytes(referenceLines)) + "</AssemblyFileReferences></Meta>";
            var payload = Rc4(Encoding.ASCII.GetBytes(xml));
            var path = Path.Combine(dir, name);
            using (var fs = File.Create(path))
            {
                var model = Encoding.ASCII.GetBytes("scene-body");
                fs.Write(model, 0, model.Length);
                var head = Encoding.ASCII.GetBytes("VREDMETA" + payload.Length.ToString("X8"));
                var tail = Encoding.ASCII.GetBytes("VREDMETA" + (payload.Length + 32).ToString("X8"));
                fs.Write(head, 0, head.Length);
                fs.Write(payload, 0, payload.Length);
                fs.Write(tail, 0, tail.Length);
            }
            return path;
        }

        private static byte[] Rc4(byte[] data)
        {
            var s = new byte[256];
            for (int n = 0; n < 256; n++) s[n] = (byte)n;
            for (int n = 0, j = 0; n < 256; n++)
            {
                j = (j + s[n] + 'X') % 256;
                (s[n], s[j]) = (s[j], s[n]);
            }
            var result = new byte[data.Length];
            for (int n = 0, i = 0, j = 0; n < data.Length; n++)
            {
                i = (i + 1) % 256;
                j = (j + s[i]) % 256;
                (s[i], s[j]) = (s[j], s[i]);
                result[n] = (byte)(data[n] ^ s[(s[i] + s[j]) % 256]);
            }
            return result;
        }

        [TestMethod]
        public void GetReferences_ReadsTheCodedAssemblyReferences()
        {
            var dir = ProviderTestFiles.NewFolder();
            var wheel = Path.Combine(dir, "wheel.vpb");
            var body = Path.Combine(dir, "parts", "body.vpb");
            var scene = WriteScene(dir, "car.vpb", wheel + "|\n" + body + "|parts/body.vpb\n");
            var xml = ProviderTestFiles.WriteGetRefBaseline(scene,
                new FileReference("wheel.vpb", new PathObject("./wheel.vpb", false), new PathObject("./wheel.vpb", false), null, UpdateSupport.False, null),
                new FileReference("body.vpb", new PathObject("parts/body.vpb", false), new PathObject("parts/body.vpb", false), null, UpdateSupport.False, null));

            Template().GetReferencesTest(xml);
        }

        [TestMethod]
        public void GetReferences_OfAFileWithoutTrailer_ReportsInvalidData()
        {
            var dir = ProviderTestFiles.NewFolder();
            var scene = ProviderTestFiles.Write(dir, "plain.vpb", "no metadata in this scene file");

            Template().GetReferencesTest(scene, 0, out var ex);

            // The provider's InvalidDataException reaches the caller in its transport form, message kept.
            StringAssert.Contains(ex.Message, "Invalid meta data size");
        }
    }
}
