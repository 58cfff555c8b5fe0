using System;
using System.IO;
using System.Threading.Tasks;
using JALVIREX.Client.SDK;
using JALVIREX.Client.SDK.Common;

namespace JALVIREX.Testing.TestHarness.Tests
{
    /// <summary>
    /// The core started in direct mode, as the harness starts it (one per test run: the core is a
    /// process-wide singleton), with the built OMV and Office Open XML add-in processes copied to
    /// &lt;root&gt;/AddInProcess/&lt;Name&gt;.
    /// </summary>
    public sealed class HarnessHostFixture : IDisposable
    {
        public HarnessHostFixture()
        {
            Root = Path.Combine(Path.GetTempPath(), "jalvirex-harness-" + Guid.NewGuid().ToString("N"));
            var repo = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(repo, "All.sln")))
                repo = Path.GetDirectoryName(repo.TrimEnd(Path.DirectorySeparatorChar));
            LayOut(Path.Combine(repo, "JALVIREX.AddInProcess.OMV", "bin", "Debug"), "OMV");
            LayOut(Path.Combine(repo, "103_JALVIREXAddInProcessMSOfficeOpen", "bin", "Debug"), "MSOfficeOpenXml");
            Api = new JalvirexCoreApi();
            Task.Run(() => Api.InitializeAsync(new CoreInitSettings(Root, false, null, Path.Combine(Root, "config"), null))).GetAwaiter().GetResult();
        }

        public string Root { get; }

        public JalvirexCoreApi Api { get; }

        private void LayOut(string source, string name)
        {
            var target = Path.Combine(Root, "AddInProcess", name);
            Directory.CreateDirectory(target);
            foreach (var file in Directory.GetFiles(source))
                File.Copy(file, Path.Combine(target, Path.GetFileName(file)));
        }

        public void Dispose()
        {
            Api.Dispose();
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }
    }
}
