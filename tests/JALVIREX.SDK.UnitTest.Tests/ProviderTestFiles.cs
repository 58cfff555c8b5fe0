using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.gRPC;
using JALVIREX.Providers.MAF;
using JALVIREX.SDK.UnitTest.NetStandard.DataType;
using JALVIREX.SDK.UnitTest.NetStandard.Utils;
using Microsoft.Extensions.DependencyInjection;

namespace JALVIREX.SDK.UnitTest.Tests
{
    /// <summary>
    /// Builds a provider's container as its add-in process does (minus the transport), and writes
    /// test files and their XML baselines into a fresh folder.
    /// </summary>
    internal static class ProviderTestFiles
    {
        public static IServiceProvider BuildProvider(Action<IServiceCollection, Assembly> addProvider)
        {
            var sc = new ServiceCollection();
            addProvider(sc, typeof(ProviderTestFiles).Assembly);
            sc.AddProvidersMAF();
            sc.AddProvidersGrpcFactories();
            return sc.BuildServiceProvider();
        }

        /// <summary>All folders of one test run, removed by <see cref="TestRunCleanup"/>.</summary>
        public static readonly string RunFolder = Path.Combine(Path.GetTempPath(), "sdkut-" + Guid.NewGuid().ToString("N"));

        public static string NewFolder()
        {
            var dir = Path.Combine(RunFolder, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static string Write(string dir, string relativePath, string content)
        {
            var path = Path.Combine(dir, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
            return path;
        }

        public static FileReference Ref(string refId, string path, UpdateSupport? updateSupport = null) =>
            new FileReference(refId, new PathObject(path), null, null, updateSupport, null);

        /// <summary>
        /// Writes the read baseline into a "baseline" folder beside the tested file (providers that
        /// list their folder must not see it); the template resolves Directory relative to it.
        /// </summary>
        public static string WriteGetRefBaseline(string testedFile, params FileReference[] refs)
        {
            var baseline = new GetRefObject
            {
                Directory = Path.Combine("..", Path.GetFileName(testedFile)),
                Props = new List<SerializableKeyValuePair<string, string>>(),
                NoRefs = refs.Length,
                Refs = refs
            };
            var xml = Path.Combine(Path.GetDirectoryName(testedFile), "baseline", Path.GetFileName(testedFile) + ".getref.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(xml));
            baseline.WriteToXml(xml);
            return xml;
        }
    }
}
