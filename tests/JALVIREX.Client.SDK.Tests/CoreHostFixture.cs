using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using JALVIREX.Client.SDK;
using JALVIREX.Client.SDK.Common;

namespace JALVIREX.Client.SDK.Tests
{
    /// <summary>
    /// One core per test run (the core is a process-wide singleton): the built add-in processes are
    /// copied to &lt;root&gt;/AddInProcess/&lt;Name&gt; and the core is started in direct mode on that root.
    /// </summary>
    public sealed class CoreHostFixture : IDisposable
    {
        public static readonly string[] AddIns = { "OMV", "VRED", "AutoCAD", "Inventor" };

        /// <summary>Add-in processes whose project is a numbered part rather than JALVIREX.AddInProcess.&lt;Name&gt;.</summary>
        private static readonly Dictionary<string, string> Parts = new Dictionary<string, string> { ["AutoCAD"] = "076_DBXEngineWrapper", ["Inventor"] = "082_DBXEngineWrapper" };

        public CoreHostFixture()
        {
            Root = Path.Combine(Path.GetTempPath(), "jalvirex-host-" + Guid.NewGuid().ToString("N"));
            var repo = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(repo, "All.sln")))
                repo = Path.GetDirectoryName(repo.TrimEnd(Path.DirectorySeparatorChar));
            foreach (var name in AddIns)
            {
                var source = Path.Combine(repo, Parts.TryGetValue(name, out var part) ? part : "JALVIREX.AddInProcess." + name, "bin", "Debug");
                var target = Path.Combine(Root, "AddInProcess", name);
                Directory.CreateDirectory(target);
                foreach (var file in Directory.GetFiles(source))
                    File.Copy(file, Path.Combine(target, Path.GetFileName(file)));
            }
            Api = new JalvirexCoreApi();
            Task.Run(() => Api.InitializeAsync(new CoreInitSettings(Root, false, null, Path.Combine(Root, "config"), null))).GetAwaiter().GetResult();
        }

        public string Root { get; }

        public JalvirexCoreApi Api { get; }

        public void Dispose()
        {
            Api.Dispose();
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }
    }
}
