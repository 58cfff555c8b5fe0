using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Autodesk.Tests
{
    public class SignaturePatchTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "sigpatch-" + Guid.NewGuid().ToString("N"));

        public SignaturePatchTests() => Directory.CreateDirectory(_dir);

        public void Dispose() => Directory.Delete(_dir, true);

        private string PathOf(string name) => Path.Combine(_dir, name);

        [Fact]
        public void ChangedFileIsRebuiltFromSignatureAndPatch()
        {
            var original = new byte[64 * 1024];
            new Random(7).NextBytes(original);
            var changed = new byte[original.Length + 300];
            Array.Copy(original, changed, 20000);
            for (int i = 0; i < 300; i++) changed[20000 + i] = (byte)(i * 31);
            Array.Copy(original, 20000, changed, 20300, original.Length - 20000);
            File.WriteAllBytes(PathOf("v1.bin"), original);
            File.WriteAllBytes(PathOf("v2.bin"), changed);

            string error = null;
            Assert.True(Wrapper.CreateSignature(PathOf("v1.bin"), PathOf("v1.sig"), 2048, ref error, _dir), error);
            Assert.True(Wrapper.CreatePatch(PathOf("v2.bin"), PathOf("v1.sig"), PathOf("v2.patch"), 1, ref error, false, _dir), error);
            Assert.True(Wrapper.ApplyPatch(PathOf("v1.bin"), PathOf("v2.patch"), PathOf("v2.rebuilt"), ref error, _dir), error);

            Assert.Equal(changed, File.ReadAllBytes(PathOf("v2.rebuilt")));
            Assert.True(new FileInfo(PathOf("v2.patch")).Length < changed.Length / 4);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void PatchFromTwoSignaturesIsRebuiltFromBothSources(bool preprocessedSources)
        {
            var first = new byte[32 * 1024];
            var second = new byte[32 * 1024];
            new Random(1).NextBytes(first);
            new Random(2).NextBytes(second);
            var changed = first.Take(16 * 1024).Concat(second.Skip(16 * 1024)).ToArray();
            File.WriteAllBytes(PathOf("a.bin"), first);
            File.WriteAllBytes(PathOf("b.bin"), second);
            File.WriteAllBytes(PathOf("v2.bin"), changed);

            string error = null;
            Assert.True(Wrapper.CreateSignature(PathOf("a.bin"), PathOf("a.sig"), 2048, ref error, _dir), error);
            Assert.True(Wrapper.CreateSignature(PathOf("b.bin"), PathOf("b.sig"), 2048, ref error, _dir), error);
            var created = new Patch().CreatePatch(PathOf("v2.bin"), new[] { PathOf("a.sig"), PathOf("b.sig") }, PathOf("v2.patch"), 1, false, _dir);
            Assert.True(created.Code >= 0, created.Description);
            var sources = new[] { new FileInfo(PathOf("a.bin")), new FileInfo(PathOf("b.bin")) };
            var applied = new Patch().ApplyPatch(PathOf("v2.rebuilt"), PathOf("v2.patch"), ref sources, _dir, preprocessedSources);

            Assert.True(applied.Code >= 0, applied.Description);
            Assert.Equal(changed, File.ReadAllBytes(PathOf("v2.rebuilt")));
        }

        private byte[] MakeJsonPatch(byte[] original)
        {
            var changed = original.Take(1000).Concat(new byte[300]).Concat(original.Skip(1000)).ToArray();
            File.WriteAllBytes(PathOf("v1.bin"), original);
            File.WriteAllBytes(PathOf("v2.bin"), changed);
            string error = null;
            Assert.True(Wrapper.CreateSignature(PathOf("v1.bin"), PathOf("v1.sig"), 2048, ref error, _dir), error);
            Assert.True(Wrapper.CreatePatch(PathOf("v2.bin"), PathOf("v1.sig"), PathOf("v2.patch"), 1, ref error, false, _dir), error);
            Assert.True(Patch.ConvertPatchToJSON(PathOf("v2.patch"), PathOf("v2.json.zip"), _dir).Code >= 0);
            return changed;
        }

        [Fact]
        public void JsonPatchOverALargerOutputLeavesNoStaleBytes()
        {
            var original = new byte[16 * 1024];
            new Random(3).NextBytes(original);
            var changed = MakeJsonPatch(original);
            File.WriteAllBytes(PathOf("v2.rebuilt"), new byte[changed.Length * 2]);

            string error = null;
            Assert.True(Wrapper.ApplyPatch(PathOf("v1.bin"), PathOf("v2.json.zip"), PathOf("v2.rebuilt"), ref error, _dir), error);
            Assert.Equal(changed, File.ReadAllBytes(PathOf("v2.rebuilt")));
        }

        [Fact]
        public void ConvertedPreprocessedPatchKeepsItsPostProcessInfo()
        {
            foreach (var name in new[] { "v1", "v2" })
            {
                using (var zip = new Ionic.Zip.ZipFile())
                {
                    zip.AddEntry("body.bin", Enumerable.Range(0, 9000).Select(i => (byte)(i % 251)).ToArray());
                    zip.AddEntry(name + ".txt", name);
                    zip.Save(PathOf(name + ".f3d"));
                }
            }

            string error = null;
            Assert.True(Wrapper.CreateSignature(PathOf("v1.f3d"), PathOf("v1.sig"), 2048, ref error, _dir, 1, Signature.PrePostProcess.F3D), error);
            Assert.True(Wrapper.CreatePatch(PathOf("v2.f3d"), PathOf("v1.sig"), PathOf("v2.patch"), 1, ref error, false, _dir, Signature.PrePostProcess.F3D), error);
            Assert.True(Patch.ConvertPatchToJSON(PathOf("v2.patch"), PathOf("v2.json.zip"), _dir).Code >= 0);

            using (var converted = new Ionic.Zip.ZipFile(PathOf("v2.json.zip")))
            {
                Assert.Contains("INFO", converted.EntryFileNames);
            }
        }

        [Fact]
        public void BackgroundApplyReportsAFailedJsonPatch()
        {
            var original = new byte[16 * 1024];
            new Random(4).NextBytes(original);
            MakeJsonPatch(original);
            var work = new System.ComponentModel.DoWorkEventArgs(new ApplyPatchParameters
            {
                OutputFilePath = PathOf("v2.rebuilt"), PatchFilePath = PathOf("v2.json.zip"),
                SourceFiles = new[] { new FileInfo(PathOf("v2.bin")) }, TempExtractionPath = _dir
            });

            new Patch().BackgroundWorkerApplyPatch(null, work);

            Assert.Equal(-1, ((Autodesk.Model.Results.Result)work.Result).Code);
        }

        [Fact]
        public void ArchiveSplitInMemoryKeepsItsDataAndTrailingDirectory()
        {
            var content = new byte[5000];
            for (int i = 0; i < content.Length; i++) content[i] = (byte)"drawing "[i % 8];
            byte[] archive;
            using (var zip = new Ionic.Zip.ZipFile())
            using (var stream = new MemoryStream())
            {
                zip.AddEntry("body.bin", content);
                zip.Save(stream);
                archive = stream.ToArray();
            }

            byte[] data = null, header = new byte[0];
            uint[] crcs = null;
            new Difference.F3D().PreProcess(archive, ref data, ref crcs, ref header);

            Assert.Equal(content, data);
            Assert.Equal(archive.Skip(archive.Length - 22), header.Skip(header.Length - 22));
        }

        [Fact]
        public void PatchAgainstMissingSignatureFails()
        {
            File.WriteAllBytes(PathOf("v2.bin"), new byte[] { 1, 2, 3 });
            string error = null;
            Assert.False(Wrapper.CreatePatch(PathOf("v2.bin"), PathOf("none.sig"), PathOf("v2.patch"), 1, ref error, false, _dir));
            Assert.False(string.IsNullOrEmpty(error));
        }
    }
}
