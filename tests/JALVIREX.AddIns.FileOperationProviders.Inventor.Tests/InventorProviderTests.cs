using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DBXEngineWrapper;
using FBPWrapper;
using FBPWrapper.Contracts;
using FRMWrapperUtils;
using JALVIREX.AddIns.Contracts;
using JALVIREX.AddIns.FileOperationProviders.Inventor;
using JALVIREX.AddIns.FileServices.Inventor;
using JALVIREX.Common.Contracts;
using JALVIREX.Common.Utils;
using JALVIREX.Providers;
using JALVIREX.Providers.Contracts;
using JALVIREX.Providers.gRPC;
using JALVIREX.SDK.Common;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using IProviderPropertyManager = JALVIREX.Providers.Contracts.SDK.IProviderPropertyManager;
using ProviderPropertyNames = JALVIREX.AddIns.FileServices.Inventor.ProviderPropertyNames;

namespace JALVIREX.AddIns.FileOperationProviders.Inventor.Tests
{
    /// <summary>
    /// The Inventor provider's reference and property providers, registered as the add-in registers
    /// them (without the native engine lookup), on stand-in Inventor documents.
    /// </summary>
    public class InventorProviderTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "inv-" + Guid.NewGuid().ToString("N"));
        private readonly IServiceProvider _services;

        public InventorProviderTests()
        {
            Directory.CreateDirectory(_dir);
            var sc = new ServiceCollection();
            sc.AddInventorProviderCommon(typeof(InventorProviderTests).Assembly);
            sc.AddInventorFileOperationProviderConfiguration();
            sc.AddProviderForLegacyMAFProvider();
            sc.AddProvidersGrpcFactories();
            sc.AddFileReferenceService();
            sc.AddFilePropertyService();
            sc.AddSingleton<IPathUtilities, PathUtilities>();
            sc.AddFRMWrapperUtils();
            sc.AddSingleton<IPropertyMgr, PropertyMgr>();
            sc.AddDBXEngineWrapper();
            sc.AddInventorFileServices();
            var asm = typeof(ServiceCollectionExtension).Assembly;
            sc.AddSingleton(typeof(IFileReferenceProvider), asm.GetType("JALVIREX.AddIns.FileOperationProviders.Inventor.FileReference.InventorFileReferenceProvider"));
            sc.AddSingleton(typeof(IFilePropertyProvider), asm.GetType("JALVIREX.AddIns.FileOperationProviders.Inventor.FileProperty.InventorFilePropertyProvider"));
            _services = sc.BuildServiceProvider();
        }

        public void Dispose() => Directory.Delete(_dir, true);

        private sealed class SourceFile : ISourceFile
        {
            public SourceFile(string fileName) => FileName = fileName;
            public string FileName { get; }
        }

        private sealed class FileReferenceIn : IFileReferenceIn
        {
            public string RefId { get; set; }
            public string Path { get; set; }
            public Guid? ProviderId { get; set; }
        }

        private static IProviderPropertyManager Properties(string projectFile)
        {
            ProviderProperty Prop(string name, string value, string result = null) =>
                new ProviderProperty(name, Guid.NewGuid(), PropertyDataType.String, name, true, false, value, result == null ? null : new ProviderPropertyResult(result, PropertyDataType.String, false));
            var properties = new List<ProviderProperty>
            {
                Prop(ProviderPropertyNames.InventorProjectFile, projectFile, ProviderPropertyNames.InventorProjectFileUsed),
                Prop(ProviderPropertyNames.InventorProjectFileAsRef, "True", string.Empty),
                Prop(ProviderPropertyNames.InventorProjectFileResolvedWithReturn, "True", ProviderPropertyNames.InventorProjectFileResolvedWithResult),
                Prop(ProviderPropertyNames.InventorReferenceIsCloudFileReturn, "True", ProviderPropertyNames.InventorReferenceIsCloudFileResult),
                Prop(ProviderPropertyNames.InventorReferencePermanentDriveIdReturn, "False", ProviderPropertyNames.InventorReferencePermanentDriveIdResult),
                Prop("Operation.UpdateReferencesRoot", string.Empty),
            };
            return new ProviderPropertyManager(properties, properties.Select(p => p.DefaultValue)).GetInstance(null);
        }

        private string File(string name, params string[] lines)
        {
            var path = Path.Combine(_dir, name);
            System.IO.File.WriteAllLines(path, lines);
            return path;
        }

        private string Assembly() =>
            File("top.iam", "VERSION 28", "REVISION {R1}",
                "REF 1|0|" + Path.Combine(_dir, "parts", "bolt.ipt") + "|" + Path.Combine(_dir, "parts", "bolt.ipt") + "||" + Path.Combine(_dir, "parts", "bolt.ipt") + "|1|drive-7",
                "REF 2|0|" + Path.Combine(_dir, "gone.ipt") + "|||" + Path.Combine(_dir, "gone.ipt") + "|0|");

        private IFilePropertyCfgMgr PropertyConfiguration()
        {
            var cfg = Path.Combine(_dir, "props.xml");
            System.IO.File.WriteAllText(cfg, "<FilePropertyCfg><PropertyConfiguration><UnknownPropertySet supported=\"true\">" +
                "<DefaultFilePropDefAttributes rw=\"ReadAndWrite\" canCreateNew=\"false\" classification=\"Custom\" displayNameSuffix=\"\" />" +
                "</UnknownPropertySet></PropertyConfiguration></FilePropertyCfg>");
            return new FilePropertyCfgMgr(_services.GetRequiredService<ILogging>(), _services.GetRequiredService<IFileOperationProviderTypesFactory>(),
                _services.GetRequiredService<IProviderTypesFactory>(), cfg, null);
        }

        [Fact]
        public void References_AreReadWithTheProjectFile_AndResolutionIsReported()
        {
            var project = File("work.ipj", "<project/>");

            var result = _services.GetRequiredService<IFileReferenceProvider>().GetReferences(new SourceFile(Assembly()), Properties(project));

            Assert.Null(result.Exception);
            Assert.Equal(new[] { "1:bolt.ipt:True:True", "2:gone.ipt:False:False", "PROJECT_FILE:work.ipj::" },
                result.References.Select(r => r.RefId + ":" + Path.GetFileName(r.Path) + ":" +
                    (r.Metadata.TryGetValue(ProviderPropertyNames.InventorProjectFileResolvedWithResult, out var resolved) ? resolved : "") + ":" +
                    (r.Metadata.TryGetValue(ProviderPropertyNames.InventorReferenceIsCloudFileResult, out var cloud) ? cloud : "")));
            Assert.Equal(project, result.ResultProperties.Single(p => p.Name == ProviderPropertyNames.InventorProjectFileUsed).Value);
        }

        [Fact]
        public void Update_SavesARedirection_AndRefusesTheProjectFile()
        {
            var project = File("work.ipj", "<project/>");
            var top = Assembly();
            var refs = new[]
            {
                new FileReferenceIn { RefId = "1", Path = Path.Combine(_dir, "lib", "bolt.ipt") },
                new FileReferenceIn { RefId = "PROJECT_FILE", Path = project },
            };

            var result = _services.GetRequiredService<IFileReferenceProvider>().UpdateReferences(new SourceFile(top), refs, Properties(project));

            Assert.Null(result.Exception);
            Assert.Equal(new[] { "1:Updated", "PROJECT_FILE:NoUpdateNeeded" },
                result.UpdatedReferences.Select(r => r.Reference.RefId + ":" + r.Status).OrderBy(s => s));
            var redirections = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(System.IO.File.ReadAllLines(top).Single(l => l.StartsWith("REDIRECTIONS ")).Substring(13)));
            Assert.Contains("FullPath=\"" + Path.Combine(_dir, "lib", "bolt.ipt") + "\"", redirections);
        }

        [Fact]
        public void References_AProjectFileOfAnotherKindIsRejected()
        {
            var result = _services.GetRequiredService<IFileReferenceProvider>().GetReferences(new SourceFile(Assembly()), Properties(File("work.txt", "x")));

            Assert.NotNull(result.Exception);
            Assert.Empty(result.References);
        }

        [Fact]
        public void Properties_AreReadPerSet_WithInventorSetsMappedToStandardSets()
        {
            var part = File("bolt.ipt", "VERSION 28",
                "PROP {32853F0F-3444-11D1-9E93-0060B03C1CA6}|5|Part Number|String|P-100",
                "PROP {9929ADB8-6407-413E-B3DC-CB9AD2F564B7}|7|Cost|String|12");

            var result = _services.GetRequiredService<IFilePropertyProvider>().GetFileProperties(new SourceFile(part), Properties(string.Empty), PropertyConfiguration());

            Assert.Null(result.Exception);
            Assert.Equal(new[] { "{32853F0F-3444-11D1-9E93-0060B03C1CA6}:Part Number=P-100", "{D5CDD505-2E9C-101B-9397-08002B2CF9AE}:Cost=12" },
                result.FileProperties.Select(p => p.PropSetId + ":" + p.PropId + "=" + p.Value));
        }

        [Fact]
        public void Properties_ADrawingThatIsNotAnInventorDrawingIsNotProcessed()
        {
            var dwg = File("plain.dwg", "TYPE Acad", "VERSION AC1032");

            var result = _services.GetRequiredService<IFilePropertyProvider>().GetFileProperties(new SourceFile(dwg), Properties(string.Empty), PropertyConfiguration());

            Assert.Equal(ProcessedStatus.NotProcessed, result.ProcessedStatus);
        }
    }
}
