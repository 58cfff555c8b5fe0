using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using JALVIREX.AddIns.Contracts;
using JALVIREX.AddIns.Protobufs;
using HostViews = JALVIREX.AddInFramework.FileOperationProviders.HostViews;
using Xunit;

namespace JALVIREX.AddIns.Protobufs.Tests
{
    /// <summary>Contract objects made by the host or a provider become messages and read back the same after the wire.</summary>
    public class ContractConversionTests
    {
        private readonly ContractToProtobufFactory _toProto = new ContractToProtobufFactory(new ProtobufFactory());

        private static T Wire<T>(T message) where T : Google.Protobuf.IMessage<T>, new()
            => new Google.Protobuf.MessageParser<T>(() => new T()).ParseFrom(Google.Protobuf.MessageExtensions.ToByteArray(message));

        [Fact]
        public void FilePropertyKeepsValueTypeEnumsAndException()
        {
            var created = new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc);
            var view = new HostViews.FileProperties.FileProperty("4", "{F29F85E0-4FF9-1068-AB91-08002B27B3D9}", DataTypeEnum.DateTime, created,
                "Author", "Author name", ReadWriteEnum.ReadAndWrite, true, false, ClassificationEnum.Custom, "key", 42, "prov", true,
                new InvalidOperationException("locked"));

            IFileProperty read = Wire(_toProto.CreateFileProperty(view));

            Assert.Equal(created, read.Value);
            Assert.Equal(42, read.Tag);
            Assert.Equal(DataTypeEnum.DateTime, read.PropertyDataType);
            Assert.Equal(ReadWriteEnum.ReadAndWrite, read.ReadWrite);
            Assert.Equal(ClassificationEnum.Custom, read.Classification);
            Assert.Equal("locked", read.Exception.Message);
        }

        [Fact]
        public void NullValueAndNoExceptionStayNull()
        {
            IFileProperty read = Wire(new ProtobufFactory().CreateFileProperty("1", "s", DataTypeEnum.String, null, "n", "d",
                ReadWriteEnum.Read, false, false, ClassificationEnum.Standard, "", null, "", false, null));

            Assert.Null(read.Value);
            Assert.Null(read.Tag);
            Assert.Null(read.Exception);
        }

        [Fact]
        public void GetReferencesResultKeepsReferencesMetadataAndStatus()
        {
            var reference = new HostViews.References.FileReference("XREF1", @"C:\a\b.dwg", @"..\b.dwg", UpdateSupport.True,
                new Dictionary<string, string> { ["Reference Status"] = "Found" });
            var property = new HostViews.ProviderPropertyResult("Civil3D", "2024", true, TraceEventType.Warning, "old");
            var view = new HostViews.References.GetReferencesResult(new[] { reference }, new[] { property }, null, true);

            IGetReferencesResult read = Wire(_toProto.CreateGetReferencesResult(view));

            var r = read.References.Single();
            Assert.Equal(("XREF1", @"C:\a\b.dwg", @"..\b.dwg", UpdateSupport.True), (r.RefId, r.Path, r.StoredPath, r.UpdateSupportType));
            Assert.Equal("Found", r.Metadata["Reference Status"]);
            var p = read.ResultProperties.Single();
            Assert.Equal(TraceEventType.Warning, p.Status);
            Assert.True(read.IsCacheable);
            Assert.Null(read.Exception);
        }

        [Fact]
        public void ProviderPropertyResultWithoutStatusReadsBackWithoutStatus()
        {
            IProviderPropertyResult read = Wire(new ProviderPropertyResult("n", "v", false, null, null));

            Assert.Null(read.Status);
        }

        [Fact]
        public void FileReferenceInKeepsOptionalProviderId()
        {
            var id = System.Guid.NewGuid();
            var message = _toProto.CreateUpdateReferencesMessage(new HostViews.SourceFile(@"C:\a.dwg"),
                new IFileReferenceIn[] { new HostViews.References.FileReferenceIn("1", @"C:\x.dwg", id), new HostViews.References.FileReferenceIn("2", @"C:\y.dwg", null) },
                new Dictionary<string, string> { ["goDeep"] = "true" });

            var read = Wire(message);

            Assert.Equal(@"C:\a.dwg", read.File.FileName);
            Assert.Equal(new System.Guid?[] { id, null }, read.References.Select(r => ((IFileReferenceIn)r).ProviderId).ToArray());
            Assert.Equal("true", read.Properties["goDeep"]);
        }

        [Fact]
        public void UpdateFilePropertiesResultKeepsStatuses()
        {
            var factory = new AddInFactory(new ProtobufFactory(), _toProto);
            var prop = factory.CreateFileProperty("2", "s", DataTypeEnum.Numeric, 3.5, "n", "d", ReadWriteEnum.ReadAndWrite, false, false,
                ClassificationEnum.Standard, "", null, "", true, null);
            var updated = factory.CreateUpdatedFileProperty(prop, FileState.Failed, "read only", new UnauthorizedAccessException("denied"));

            IUpdateFilePropertiesResult read = Wire(_toProto.CreateUpdatedFilePropertiesResult(
                factory.CreateUpdateFilePropertiesResult(new[] { updated }, null, ProcessedStatus.ProcessedWithErrors, null)));

            var u = read.UpdatedFileProperties.Single();
            Assert.Equal(ProcessedStatus.ProcessedWithErrors, read.ProcessedStatus);
            Assert.Equal((FileState.Failed, "denied", 3.5), (u.Status, u.Exception.Message, u.Property.Value));
        }

        [Fact]
        public void ConfigurationEnumsSurviveTheWire()
        {
            var factory = new AddInFactory(new ProtobufFactory(), _toProto);
            var config = factory.CreateFileReferenceServiceConfiguration(
                factory.CreateStringsCfg(new[] { ".bak" }, true, new string[0]),
                factory.CreateEnabledStatusCfg(new[] { EnabledStatus.True, EnabledStatus.Never }, EnabledStatus.Never, false, EnabledStatus.True),
                factory.CreateBoolCfg(new[] { true, false }, true, false, false),
                factory.CreateBoolCfg(new[] { true, false }, false, true, true),
                factory.CreateStringsCfg(new[] { ".dwg", ".dst" }, false, new[] { ".dwg" }),
                factory.CreateStringsCfg(new string[0], false, new string[0]),
                factory.CreateIntegerCfg(0, 100, 10, false, 50),
                new[] { factory.CreateProviderProperty("EnableXrefDumper", System.Guid.NewGuid(), PropertyDataType.Bool, "", true, false, "false", "", PropertyDataType.String, false) });

            IFileReferenceServiceConfiguration read = Wire(_toProto.CreateFileReferenceServiceConfigurationMessage(config));

            Assert.True(new[] { EnabledStatus.True, EnabledStatus.Never }.SequenceEqual(read.Enabled.Options));
            Assert.Equal((EnabledStatus.Never, EnabledStatus.True), (read.Enabled.Value, read.Enabled.Default));
            Assert.Equal(new[] { ".dwg", ".dst" }, read.SupportedExtensions.Value);
            Assert.Equal(PropertyDataType.Bool, read.Properties().Single().DataType);
            Assert.Equal(config.Properties().Single().Id, read.Properties().Single().Id);
        }
    }
}
