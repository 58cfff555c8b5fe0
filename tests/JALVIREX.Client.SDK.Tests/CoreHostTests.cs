using System.Collections.Generic;
using System.IO;
using System.Linq;
using JALVIREX.Core;
using JALVIREX.Core.Common;
using JALVIREX.Service.Contracts;
using Xunit;

namespace JALVIREX.Client.SDK.Tests
{
    /// <summary>The core as a client starts it, with the OMV, VRED, AutoCAD and Inventor add-in processes next to it.</summary>
    public class CoreHostTests : IClassFixture<CoreHostFixture>
    {
        private readonly CoreHostFixture _host;

        public CoreHostTests(CoreHostFixture host) => _host = host;

        private static FileOperationManager Core => FileOperationManager.Instance;

        private string Write(string name, params string[] lines)
        {
            var path = Path.Combine(_host.Root, name);
            File.WriteAllLines(path, lines);
            return path;
        }

        [Fact]
        public void ProviderConfigurations_ListTheBuiltProvidersWithExtensionsAndPriority()
        {
            var providers = Core.Configuration.GetAllProviders().Result
                .Select(p => $"{p.DisplayName}|{string.Join(",", p.References.SupportedExtensions.Value)}|{p.References.Priority.Value}")
                .OrderBy(s => s);

            Assert.Equal(new[] { "Autodesk Inventor\u00ae plugin for JALVIREX|.iam,.ipt,.idw,.ipn,.dwg,.ipj|1", "Autodesk VRED\u00ae plugin for JALVIREX|.vpb|1",
                "Contoso AutoCAD\u00ae plugin for JALVIREX|.dwg,.dst|1", "OMVProvider|.omv|1" }, providers);
        }

        [Fact]
        public void GetReferences_IsAnsweredByTheAddInProcessOfTheExtension()
        {
            Write("part.stl", "solid");
            var job = Write("job.omv", "HEADER", "CADFILENAME part.stl");

            var result = Core.References.GetReferences(job, new Dictionary<string, string>());

            Assert.True(result.Success);
            Assert.Equal("OMVProvider", Assert.Single(result.FileReferenceProviderResults).Name);
            var reference = Assert.Single(result.FileReferences);
            Assert.Equal("CADFILENAME", reference.RefId);
            Assert.Equal(Path.Combine(_host.Root, "part.stl"), reference.FullPath);
        }

        [Fact]
        public void UnknownExtension_NoProviderTakesTheFile()
        {
            var file = Write("notes.unknown", "x");

            var references = Core.References.GetReferences(file, new Dictionary<string, string>());
            var properties = Core.FileProperties.GetFileProperties(file, new Dictionary<string, string>());

            Assert.True(references.Success);
            Assert.Empty(references.FileReferenceProviderResults);
            Assert.False(properties.Success);
            Assert.IsType<NoAvailableProviderException>(properties.Exception);
        }

        [Fact]
        public void MissingFile_GivesFileNotFoundNamingTheFile()
        {
            var missing = Path.Combine(_host.Root, "missing.omv");

            var result = Core.References.GetReferences(missing, new Dictionary<string, string>());

            Assert.False(result.Success);
            var exception = Assert.IsType<FileNotFoundException>(result.Exception);
            Assert.Equal(missing, exception.FileName);
            Assert.Equal($"File '{missing}' does not exist.", exception.Message);
        }

        [Fact]
        public void JalvirexApi_GivesProvidersAndReferencesAsServiceContracts()
        {
            Write("part.stl", "solid");
            var job = Write("job.omv", "HEADER", "CADFILENAME part.stl");
            IJalvirexApi api = _host.Api;

            var providers = api.ConfigurationApi.GetAllProviders().Select(p => p.DisplayName).OrderBy(n => n);
            var result = api.FileReferenceApi.GetReferences(job, new Dictionary<string, string>(), new OperationCancellationToken { Id = "job" });
            var unknown = api.FilePropertyApi.GetFileProperties(Write("api.unknown", "x"), new Dictionary<string, string>());

            Assert.Equal(new[] { "Autodesk Inventor\u00ae plugin for JALVIREX", "Autodesk VRED\u00ae plugin for JALVIREX", "Contoso AutoCAD\u00ae plugin for JALVIREX", "OMVProvider" }, providers);
            Assert.Equal(StatusCode.Ok, result.Status.Code);
            var map = Assert.Single(result.GetFileReferencesMap);
            Assert.Equal(job, map.FileName);
            var reference = Assert.Single(map.ReferenceResult.FileReferences);
            Assert.Equal(Path.Combine(_host.Root, "part.stl"), reference.FullPath);
            Assert.Equal(reference.FullPath, reference.Path);
            Assert.Equal(reference.FullPath, Assert.Single(map.ReferenceResult.ComposedFileReferences).Path);
            Assert.False(unknown.Success);
            Assert.Contains(nameof(NoAvailableProviderException), unknown.Exception);
        }

        [Fact]
        public void CadAddIns_ReadDrawingAndAssemblyReferencesAndADrawingProperty_AndRepathADrawingReference()
        {
            const string Summary = "{F29F85E0-4FF9-1068-AB91-08002B27B3D9}";
            Write("base.dwg", "TYPE Acad");
            var moved = Path.Combine(_host.Root, "moved", "base.dwg");
            var drawing = Write("plan.dwg", "TYPE Acad", "VERSION AC1032", "XREF 1A|Xref|0|1|base.dwg", "PROP " + Summary + "|Title|String|Ground floor");
            var part = Write("bolt.ipt", "VERSION 28");
            var assembly = Write("top.iam", "VERSION 28", $"REF 1|0|{part}|{part}||{part}|0|");
            IJalvirexApi api = _host.Api;
            var none = new Dictionary<string, string>();

            FileReference Reference(string file) => Assert.Single(Assert.Single(api.FileReferenceApi.GetReferences(file, none).GetFileReferencesMap).ReferenceResult.FileReferences);
            string Property(string file, string id) => api.FilePropertyApi.GetFileProperties(file, none).FileProperties.Single(p => p.PropId == id).Value as string;

            Assert.Equal(Path.Combine(_host.Root, "base.dwg"), Reference(drawing).FullPath);
            Assert.True(Core.References.UpdateReferences(drawing, new[] { new JALVIREX.Core.FileReferences.FileReferenceIn("1A", moved) }, none).Success);
            Assert.Equal(moved, Reference(drawing).FullPath);
            Assert.Equal(part, Reference(assembly).FullPath);
            Assert.Equal("Ground floor", Property(drawing, "Title"));
        }

        [Fact]
        public void InventorAddIn_WritesAPartNumberAndAnAssemblyCustomProperty()
        {
            var part = Write("nut.ipt", "VERSION 28", "PROP {32853F0F-3444-11D1-9E93-0060B03C1CA6}|5|Part Number|String|P-100");
            var assembly = Write("frame.iam", "VERSION 28", "PROP {9929ADB8-6407-413E-B3DC-CB9AD2F564B7}|7|Cost|String|12");
            IJalvirexApi api = _host.Api;
            var none = new Dictionary<string, string>();

            string Set(string file, string set, string id, string value)
            {
                var property = new FilePropertyIn { PropSetId = set, PropId = id, PropertyDataType = JALVIREX.AddIns.Contracts.DataTypeEnum.String, Value = value };
                var result = api.FilePropertyApi.UpdateFileProperties(file, new[] { property }, none);
                Assert.Equal(Service.Contracts.OperationStatus.Succeeded, Assert.Single(Assert.Single(result.UpdateFilePropertyProvidersResults).UpdatedFileProperties).Status);
                return api.FilePropertyApi.GetFileProperties(file, none).FileProperties.Single(p => p.PropId == id).Value as string;
            }

            Assert.Equal("P-200", Set(part, "{32853F0F-3444-11D1-9E93-0060B03C1CA6}", "Part Number", "P-200"));
            Assert.Equal("15", Set(assembly, "{D5CDD505-2E9C-101B-9397-08002B2CF9AE}", "Cost", "15"));
        }
    }
}
