using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DBXEngineWrapper;
using FRMWrapperUtils;
using JALVIREX.AddIns.Contracts;
using JALVIREX.AddIns.FileOperationProviders.AutoCAD;
using JALVIREX.AddIns.SupportingProjects.AutoCAD.XrefDumper;
using JALVIREX.Addins.FileServices.AutoCAD;
using JALVIREX.Addins.FileServices.Common.DbxUtils;
using JALVIREX.Common.Contracts;
using JALVIREX.Common.Utils;
using JALVIREX.Providers;
using JALVIREX.Providers.Contracts;
using JALVIREX.Providers.gRPC;
using JALVIREX.SDK.Common;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using IProviderPropertyManager = JALVIREX.Providers.Contracts.SDK.IProviderPropertyManager;
using FileState = JALVIREX.AddIns.Contracts.FileState;
using ProviderPropertyNames = JALVIREX.Addins.FileServices.AutoCAD.ProviderPropertyNames;

namespace JALVIREX.AddIns.FileOperationProviders.AutoCAD.Tests
{
    /// <summary>
    /// The AutoCAD provider's reference and property providers, registered as the add-in registers
    /// them (without the native engine lookup), working on stand-in drawings.
    /// </summary>
    public class AutoCADProviderTests : IDisposable
    {
        private const string Summary = "{F29F85E0-4FF9-1068-AB91-08002B27B3D9}";
        private const string TitleBlock = "{BBBBBBBB-0000-0000-0000-000000000001}";
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "acad-" + Guid.NewGuid().ToString("N"));
        private readonly IServiceProvider _services;

        public AutoCADProviderTests()
        {
            Directory.CreateDirectory(_dir);
            var sc = new ServiceCollection();
            sc.AddAutoCADProviderCommon(typeof(AutoCADProviderTests).Assembly);
            sc.AddAutoCADFileOperationProviderConfiguration();
            sc.AddProviderForLegacyMAFProvider();
            sc.AddProvidersGrpcFactories();
            sc.AddSingleton<IPathUtilities, PathUtilities>();
            sc.AddDBXEngineWrapper();
            sc.AddFRMWrapperUtils();
            // AddAutoCADFileOperationProvider without its first step, the native engine lookup.
            var asm = typeof(JALVIREX.AddIns.FileOperationProviders.AutoCAD.ServiceCollectionExtensions).Assembly;
            Type Internal(string name) => asm.GetType("JALVIREX.AddIns.FileOperationProviders.AutoCAD." + name);
            sc.AddFileOperationProviderWithReferenceAndPropertyServices();
            sc.AddSingleton(Internal("FileReference.AutoCADFileReferenceProvider"));
            sc.AddAutoCADXrefDumperProvider();
            sc.AddSingleton(Internal("FileReference.IAutoCADFileReferenceProviders"), Internal("FileReference.AutoCADFileReferenceProviders"));
            sc.AddSingleton(typeof(IFileReferenceProvider), Internal("FileReference.AutoCADCompositeFileReferenceProvider"));
            sc.AddSingleton(typeof(IFilePropertyProvider), Internal("FileProperty.AutoCADFilePropertyProvider"));
            sc.AddAutoCADFileServices();
            _services = sc.BuildServiceProvider();
        }

        public void Dispose()
        {
            NativeModule.TerminateHostApp();
            Directory.Delete(_dir, true);
        }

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

        private static IProviderPropertyManager Properties(bool includeFonts = false, bool dumper = false)
        {
            ProviderProperty Bool(string name, bool value, ProviderPropertyResult result = null) =>
                new ProviderProperty(name, Guid.NewGuid(), PropertyDataType.String, name, true, false, value.ToString(), result);
            var names = new[] { DbxPropertyNames.SearchPaths, DbxPropertyNames.MachineRegistryProductKey, DbxPropertyNames.UserRegistryProductKey };
            var properties = names.Select(n => new ProviderProperty(n, Guid.NewGuid(), PropertyDataType.String, n, true, false, string.Empty, null)).ToList();
            properties.Add(Bool(DbxPropertyNames.IncludeFontFiles, includeFonts));
            properties.Add(Bool(DbxPropertyNames.IncludePlotFiles, false));
            properties.Add(Bool(DbxPropertyNames.IncludePhotoMetricFiles, false));
            properties.Add(Bool(DbxPropertyNames.IncludeMaterialTextureFiles, false));
            properties.Add(Bool(DbxPropertyNames.UseStoredPaths, false));
            properties.Add(Bool(DbxPropertyNames.IncludeReferenceMetadata, true));
            properties.Add(Bool(DbxPropertyNames.EnableXrefDumper, dumper));
            properties.Add(Bool(ProviderPropertyNames.ReturnAutoCADFileType, true, new ProviderPropertyResult(ProviderPropertyNames.AutoCADFileTypeResult, PropertyDataType.String, true)));
            return new ProviderPropertyManager(properties, properties.Select(p => p.DefaultValue)).GetInstance(null);
        }

        private string Drawing(string name, params string[] lines)
        {
            var path = Path.Combine(_dir, name);
            File.WriteAllLines(path, lines);
            return path;
        }

        private IFilePropertyCfgMgr PropertyConfiguration()
        {
            var cfg = Path.Combine(_dir, "props.xml");
            File.WriteAllText(cfg, "<FilePropertyCfg><PropertyConfiguration><UnknownPropertySet supported=\"true\">" +
                "<DefaultFilePropDefAttributes rw=\"ReadAndWrite\" canCreateNew=\"false\" classification=\"Custom\" displayNameSuffix=\"\" />" +
                "</UnknownPropertySet></PropertyConfiguration></FilePropertyCfg>");
            return new FilePropertyCfgMgr(_services.GetRequiredService<ILogging>(), _services.GetRequiredService<IFileOperationProviderTypesFactory>(),
                _services.GetRequiredService<IProviderTypesFactory>(), cfg, null);
        }

        [Fact]
        public void SheetSet_ReferencesAreReadAndRepathed()
        {
            var xml = "<AcSmDatabase><AcSmSheetSet>" +
                "<AcSmSheet><AcSmAcDbLayoutReference ID=\"r1\"><AcSmProp propname=\"Relative_FileName\">./sheets/a.dwg</AcSmProp><AcSmProp propname=\"FileName\">gone</AcSmProp></AcSmAcDbLayoutReference></AcSmSheet>" +
                "<AcSmSubset><AcSmSheet><AcSmAcDbLayoutReference ID=\"r2\"><AcSmProp propname=\"Relative_FileName\">./sheets/a.dwg</AcSmProp><AcSmProp propname=\"FileName\">gone</AcSmProp></AcSmAcDbLayoutReference></AcSmSheet></AcSmSubset>" +
                "</AcSmSheetSet></AcSmDatabase>";
            var dst = Path.Combine(_dir, "set.dst");
            File.WriteAllBytes(dst, Encoding.UTF8.GetBytes(xml).Select(b => (byte)((b ^ 128) + 17 & 255 ^ 29)).ToArray());
            var provider = _services.GetRequiredService<IFileReferenceProvider>();

            var read = provider.GetReferences(new SourceFile(dst), Properties());
            var update = provider.UpdateReferences(new SourceFile(dst), new[] { new FileReferenceIn { RefId = "r1;r2", Path = "./moved/b.dwg" } }, Properties());
            var reread = provider.GetReferences(new SourceFile(dst), Properties());

            Assert.Equal("r1;r2=" + Path.Combine(_dir, "sheets", "a.dwg"), string.Join(",", read.References.Select(r => r.RefId + "=" + r.Path)));
            Assert.Equal(FileState.Updated, update.UpdatedReferences.Single().Status);
            Assert.Equal(Path.Combine(_dir, "moved", "b.dwg"), reread.References.Single().Path);
        }

        [Fact]
        public void Drawing_ReferencesAreFilteredBySettings_AndTheDrawingTypeIsReturned()
        {
            var dwg = Drawing("plan.dwg", "TYPE Acad", "VERSION AC1032", "XREF 1A|Xref|1|1|base.dwg", "XREF 2B|Font|0|0|romans.shx", "XREF 3C|Image|0|1|logo.png");

            var result = _services.GetRequiredService<IFileReferenceProvider>().GetReferences(new SourceFile(dwg), Properties());

            Assert.Null(result.Exception);
            Assert.Equal(new[] { "1A", "3C" }, result.References.Select(r => r.RefId));
            Assert.Equal(Path.Combine(_dir, "base.dwg"), result.References.First().Path);
            Assert.Equal("True", result.References.First().Metadata["isOverlay"]);
            Assert.Equal("Acad", result.ResultProperties.Single(p => p.Name == ProviderPropertyNames.AutoCADFileTypeResult).Value);
        }

        [Fact]
        public void Drawing_WithTheDumperEnabled_ReferencesComeFromTheDumper_FilteredByType()
        {
            var dwg = Drawing("plan.dwg", "TYPE Acad", "XREF 1A|Xref|1|1|" + Path.Combine(_dir, "base.dwg"), "XREF 2B|Font|0|0|romans.shx", "XREF 4D|Plot|0|0|mono.ctb");

            var result = _services.GetRequiredService<IFileReferenceProvider>().GetReferences(new SourceFile(dwg), Properties(dumper: true));

            Assert.Null(result.Exception);
            Assert.Equal("1A:True", string.Join(",", result.References.Select(r => r.RefId + ":" + r.Metadata["IsOverlay"])));
        }

        [Fact]
        public void Drawing_UpdateRepathsWhatMayBeRepathed_AndLeavesRefusedReferences()
        {
            var dwg = Drawing("plan.dwg", "TYPE Acad", "VERSION AC1032", "XREF 1A|Xref|0|1|base.dwg", "XREF 3C|Image|0|0|logo.png");
            var refs = new[] { new FileReferenceIn { RefId = "1A", Path = "new/base.dwg" }, new FileReferenceIn { RefId = "3C", Path = "new/logo.png" } };

            var result = _services.GetRequiredService<IFileReferenceProvider>().UpdateReferences(new SourceFile(dwg), refs, Properties());

            Assert.Null(result.Exception);
            Assert.Equal("1A:Updated", string.Join(",", result.UpdatedReferences.Select(r => r.Reference.RefId + ":" + r.Status)));
            Assert.Contains("XREF 1A|Xref|0|1|new/base.dwg", File.ReadAllLines(dwg));
            Assert.Contains("XREF 3C|Image|0|0|logo.png", File.ReadAllLines(dwg));
        }

        [Fact]
        public void Drawing_PropertiesAreMappedToDefinitions_AndOnlyFilteredBlocksGiveAttributes()
        {
            const string OtherBlock = "{BBBBBBBB-0000-0000-0000-000000000002}";
            var dwg = Drawing("plan.dwg", "TYPE Acad", "VERSION AC1032", "BLOCK " + TitleBlock, "BLOCK " + OtherBlock,
                "PROP " + Summary + "|Title|String|Ground floor", "PROP " + TitleBlock + "|REV|String|B", "PROP " + OtherBlock + "|X|String|y");
            var filters = Path.Combine(_dir, "blocks.xml");
            File.WriteAllText(filters, "<FilterConfig><DWG><Block Name=\"TITLE\" GUID=\"" + TitleBlock + "\" /></DWG></FilterConfig>");
            _services.GetRequiredService<IBlockFilterCfgMgrInitialization>().SetBlockFilterCfgMgr(new BlockFilterCfgMgr(_services.GetRequiredService<ILogging>(), filters));

            var result = _services.GetRequiredService<IFilePropertyProvider>().GetFileProperties(new SourceFile(dwg), Properties(), PropertyConfiguration());

            Assert.Null(result.Exception);
            Assert.Equal("Title=Ground floor,TITLE.REV=B", string.Join(",", result.FileProperties.Select(p => p.Name + "=" + p.Value)));
        }

        [Fact]
        public void Drawing_PropertyUpdateReportsEachProperty()
        {
            var dwg = Drawing("plan.dwg", "TYPE Acad", "VERSION AC1032", "PROP " + Summary + "|Title|String|Ground floor");
            var factory = _services.GetRequiredService<IFileOperationProviderTypesFactory>();
            IFileProperty Prop(string id, string value) => factory.CreateFileProperty(id, Summary, DataTypeEnum.String, value, id, id, ReadWriteEnum.ReadAndWrite, false, false, ClassificationEnum.Custom, string.Empty, null, string.Empty, true);

            var result = _services.GetRequiredService<IFilePropertyProvider>().UpdateFileProperties(new SourceFile(dwg),
                new[] { Prop("Title", "First floor"), Prop("Missing", "x") }, Properties(), PropertyConfiguration());

            Assert.Equal("Title:Updated,Missing:Failed", string.Join(",", result.UpdatedFileProperties.Select(p => p.Property.PropId + ":" + p.Status)));
            Assert.Contains("PROP " + Summary + "|Title|String|First floor", File.ReadAllLines(dwg));
        }

        [Fact]
        public void Drawing_ProtectedOrUnrecognizedFilesAreNotRead()
        {
            var provider = _services.GetRequiredService<IFilePropertyProvider>();

            var locked = provider.GetFileProperties(new SourceFile(Drawing("locked.dwg", "TYPE Acad", "ENCRYPTED")), Properties(), PropertyConfiguration());
            var unknown = provider.GetFileProperties(new SourceFile(Drawing("odd.dwg", "TYPE Other")), Properties(), PropertyConfiguration());

            Assert.Equal(ProcessedStatus.ProcessedWithErrors, locked.ProcessedStatus);
            Assert.Contains("password", locked.Exception.Message);
            Assert.Equal(ProcessedStatus.NotProcessed, unknown.ProcessedStatus);
        }
    }
}
