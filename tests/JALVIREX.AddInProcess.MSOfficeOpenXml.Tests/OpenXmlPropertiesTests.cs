using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using JALVIREX.Client.SDK;
using JALVIREX.Client.SDK.Common;
using JALVIREX.Service.Contracts;
using Xunit;

namespace JALVIREX.AddInProcess.MSOfficeOpenXml.Tests
{
    /// <summary>
    /// The host as the tray starts it (through JalvirexCoreApi), with the built Open XML add-in process
    /// copied to &lt;root&gt;/AddInProcess/MSOfficeOpenXml.
    /// </summary>
    public sealed class OpenXmlHostFixture : IDisposable
    {
        public OpenXmlHostFixture()
        {
            Root = Path.Combine(Path.GetTempPath(), "jalvirex-openxml-" + Guid.NewGuid().ToString("N"));
            var repo = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(repo, "All.sln")))
                repo = Path.GetDirectoryName(repo.TrimEnd(Path.DirectorySeparatorChar));
            var source = Path.Combine(repo, "103_JALVIREXAddInProcessMSOfficeOpen", "bin", "Debug");
            var target = Path.Combine(Root, "AddInProcess", "MSOfficeOpenXml");
            Directory.CreateDirectory(target);
            foreach (var file in Directory.GetFiles(source))
                File.Copy(file, Path.Combine(target, Path.GetFileName(file)));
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

    public class OpenXmlPropertiesTests : IClassFixture<OpenXmlHostFixture>
    {
        private const string SummaryInformation = "{F29F85E0-4FF9-1068-AB91-08002B27B3D9}";
        private const string DocumentSummaryInformation = "{D5CDD502-2E9C-101B-9397-08002B2CF9AE}";
        private const string CustomSet = "{D5CDD505-2E9C-101B-9397-08002B2CF9AE}";

        private readonly OpenXmlHostFixture _host;

        public OpenXmlPropertiesTests(OpenXmlHostFixture host) => _host = host;

        /// <summary>A minimal word document with core, app and custom property parts.</summary>
        private string WriteDocx(string name)
        {
            var path = Path.Combine(_host.Root, name);
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                void Add(string entry, string xml)
                {
                    using (var writer = new StreamWriter(zip.CreateEntry(entry).Open(), new UTF8Encoding(false)))
                        writer.Write("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>" + xml);
                }
                Add("[Content_Types].xml",
                    "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\">" +
                    "<Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/>" +
                    "<Default Extension=\"xml\" ContentType=\"application/xml\"/>" +
                    "<Override PartName=\"/word/document.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml\"/>" +
                    "<Override PartName=\"/docProps/core.xml\" ContentType=\"application/vnd.openxmlformats-package.core-properties+xml\"/>" +
                    "<Override PartName=\"/docProps/app.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.extended-properties+xml\"/>" +
                    "<Override PartName=\"/docProps/custom.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.custom-properties+xml\"/>" +
                    "</Types>");
                Add("_rels/.rels",
                    "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">" +
                    "<Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"word/document.xml\"/>" +
                    "<Relationship Id=\"rId2\" Type=\"http://schemas.openxmlformats.org/package/2006/relationships/metadata/core-properties\" Target=\"docProps/core.xml\"/>" +
                    "<Relationship Id=\"rId3\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/extended-properties\" Target=\"docProps/app.xml\"/>" +
                    "<Relationship Id=\"rId4\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/custom-properties\" Target=\"docProps/custom.xml\"/>" +
                    "</Relationships>");
                Add("word/document.xml",
                    "<w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\"><w:body><w:p><w:r><w:t>Hello</w:t></w:r></w:p></w:body></w:document>");
                Add("docProps/core.xml",
                    "<cp:coreProperties xmlns:cp=\"http://schemas.openxmlformats.org/package/2006/metadata/core-properties\" xmlns:dc=\"http://purl.org/dc/elements/1.1/\" xmlns:dcterms=\"http://purl.org/dc/terms/\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\">" +
                    "<dc:title>Bridge calculation</dc:title><dc:creator>Ada Lovelace</dc:creator>" +
                    "<dcterms:created xsi:type=\"dcterms:W3CDTF\">2024-03-01T10:00:00Z</dcterms:created></cp:coreProperties>");
                Add("docProps/app.xml",
                    "<Properties xmlns=\"http://schemas.openxmlformats.org/officeDocument/2006/extended-properties\" xmlns:vt=\"http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes\">" +
                    "<Company>Analytical Engines</Company><Pages>3</Pages></Properties>");
                Add("docProps/custom.xml",
                    "<Properties xmlns=\"http://schemas.openxmlformats.org/officeDocument/2006/custom-properties\" xmlns:vt=\"http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes\">" +
                    "<property fmtid=\"" + CustomSet + "\" pid=\"2\" name=\"ProjectNumber\"><vt:lpwstr>P-1843</vt:lpwstr></property>" +
                    "<property fmtid=\"" + CustomSet + "\" pid=\"3\" name=\"SpanCount\"><vt:i4>4</vt:i4></property></Properties>");
            }
            return path;
        }

        private GetFilePropertiesResult Read(string file)
        {
            var result = _host.Api.FilePropertyApi.GetFileProperties(file, new Dictionary<string, string>());
            Assert.True(result.Success, result.Exception);
            return result;
        }

        private static object Value(GetFilePropertiesResult result, string propSetId, string propId)
            => Assert.Single(result.FileProperties, p => p.PropSetId == propSetId && p.PropId == propId).Value;

        [Fact]
        public void GetFileProperties_GivesCoreAppAndCustomPropertiesOfADocx()
        {
            var result = Read(WriteDocx("read.docx"));

            Assert.Equal("Bridge calculation", Value(result, SummaryInformation, "2"));
            Assert.Equal("Ada Lovelace", Value(result, SummaryInformation, "4"));
            Assert.Equal(new DateTime(2024, 3, 1, 10, 0, 0, DateTimeKind.Utc), ((DateTime)Value(result, SummaryInformation, "12")).ToUniversalTime());
            Assert.Equal("Analytical Engines", Value(result, DocumentSummaryInformation, "15"));
            Assert.Equal(3, Convert.ToInt32(Value(result, SummaryInformation, "14")));
            Assert.Equal("P-1843", Value(result, CustomSet, "ProjectNumber"));
        }

        [Fact]
        public void GetFileProperties_GivesANumericCustomPropertyAsNumeric()
        {
            var property = Assert.Single(Read(WriteDocx("numeric.docx")).FileProperties, p => p.PropSetId == CustomSet && p.PropId == "SpanCount");

            Assert.Equal(AddIns.Contracts.DataTypeEnum.Numeric, property.PropertyDataType);
            Assert.Equal(4, property.Value);
        }

        [Fact]
        public void UpdateFileProperties_WritesTheValueThatIsReadBack()
        {
            var file = WriteDocx("update.docx");
            var title = new FilePropertyIn { PropId = "2", PropSetId = SummaryInformation, PropertyDataType = AddIns.Contracts.DataTypeEnum.String, Value = "Bridge calculation, rev B" };

            var update = _host.Api.FilePropertyApi.UpdateFileProperties(file, new[] { title }, new Dictionary<string, string>());

            Assert.True(update.Success, update.Exception);
            Assert.Equal("Bridge calculation, rev B", Value(Read(file), SummaryInformation, "2"));
        }
    }
}
