using System;
using System.IO;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers;
using JALVIREX.Providers.Contracts;
using JALVIREX.Providers.gRPC;
using JALVIREX.SDK.Common;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace JALVIREX.SDK.Common.Tests
{
    public class FilePropertyCfgMgrTests
    {
        private const string SummarySet = "{F29F85E0-4FF9-1068-AB91-08002B27B3D9}";

        /// <summary>
        /// Property definitions come from the provider's configuration file: a listed property gets
        /// its name and access, an unlisted one of an unsupported set is reported as an error.
        /// </summary>
        [Fact]
        public void DefinitionsComeFromTheConfigurationFile()
        {
            WithCfgMgr(@"<DataTypes><DataType name=""String"" /></DataTypes>
        <DefaultFilePropDefAttributes rw=""Read"" classification=""Standard"" />
        <FilePropDefs>
          <FilePropDef id=""2"" dataType=""String"" rw=""ReadAndWrite"" displayName=""Title"" />
        </FilePropDefs>", cfgMgr =>
            {
                var title = cfgMgr.GetFilePropertyDefinition("2", SummarySet, DataTypeEnum.String);
                Assert.True(title.Success);
                Assert.Equal("Title", title.FilePropertyDefinition.DisplayName);
                Assert.Equal(ReadWriteEnum.ReadAndWrite, title.FilePropertyDefinition.ReadWrite);

                var unknown = cfgMgr.GetFilePropertyDefinition("5", "{00000000-0000-0000-0000-000000000001}", DataTypeEnum.String);
                Assert.False(unknown.Success);
                Assert.NotNull(unknown.Exception);
            });
        }

        /// <summary>
        /// A definition without a data type is left out of its set; the set's other properties are
        /// still found.
        /// </summary>
        [Fact]
        public void DefinitionWithoutDataTypeDoesNotBreakLookupsInItsSet()
        {
            WithCfgMgr(@"<DefaultFilePropDefAttributes rw=""Read"" classification=""Standard"" />
        <FilePropDefs>
          <FilePropDef id=""4"" displayName=""Author"" />
          <FilePropDef id=""2"" dataType=""String"" displayName=""Title"" />
        </FilePropDefs>", cfgMgr =>
            {
                var title = cfgMgr.GetFilePropertyDefinition("2", SummarySet, DataTypeEnum.String);
                Assert.True(title.Success);
                Assert.Equal("Title", title.FilePropertyDefinition.DisplayName);
            });
        }

        /// <summary>
        /// Writes a configuration whose only known set is the summary set with the given body, and
        /// checks the configuration object that the SDK's factory makes of it.
        /// </summary>
        private static void WithCfgMgr(string summarySetBody, Action<IFilePropertyCfgMgr> check)
        {
            var file = Path.GetTempFileName();
            File.WriteAllText(file, $@"<FilePropertyCfg>
  <PropertyConfiguration>
    <KnownPropertySets>
      <PropertySet id=""{SummarySet}"">
        {summarySetBody}
      </PropertySet>
    </KnownPropertySets>
    <UnknownPropertySet supported=""false"" />
    <CustomProperties supported=""false"" />
  </PropertyConfiguration>
</FilePropertyCfg>");
            try
            {
                var sc = new ServiceCollection();
                sc.AddProvidersGrpcFactories();
                sc.AddProviderForLegacyMAFProvider();
                sc.AddSdkCommon();
                check(sc.BuildServiceProvider().GetRequiredService<ISdkTypesFactory>().CreateFilePropertyCfgMgr(file, null));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
