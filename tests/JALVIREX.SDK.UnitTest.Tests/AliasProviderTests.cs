using System.Collections.Generic;
using System.IO;
using JALVIREX.AddIns.Contracts;
using JALVIREX.AddIns.FileOperationProviders.Alias;
using JALVIREX.SDK.UnitTest.NetStandard.DataType;
using JALVIREX.SDK.UnitTest.NetStandard.ProviderTests;
using JALVIREX.SDK.UnitTest.NetStandard.Utils;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace JALVIREX.SDK.UnitTest.Tests
{
    /// <summary>
    /// Alias's own property provider returns nothing, so what comes back are the file-info
    /// properties that the configuration (FilePropertyCfg.xml) defines for the basic property set.
    /// </summary>
    [TestClass]
    public class AliasProviderTests
    {
        private const string BasicSet = "{B725F130-47EF-101A-A5F1-02608C9EEBAC}";

        private static ProviderFilePropertyServiceTestTemplate Template() =>
            new ProviderFilePropertyServiceTestTemplate(ProviderTestFiles.BuildProvider((sc, a) => sc.AddAliasProvider(a)));

        private static FileProperty Basic(string propId, string displayName, object value) =>
            new FileProperty(propId, BasicSet, DataTypeEnum.Numeric, value, displayName, displayName, ReadWriteEnum.Read, false, false, ClassificationEnum.Standard, null, null, null, true);

        [TestMethod]
        public void GetFileProperties_GivesTheConfiguredFileInfoPropertiesAndLeavesTheFileUnchanged()
        {
            var dir = ProviderTestFiles.NewFolder();
            var wire = ProviderTestFiles.Write(dir, "car.wire", "wire");
            var baseline = new GetFilePropObject
            {
                FilePath = Path.GetFileName(wire),
                Props = new List<SerializableKeyValuePair<string, string>>(),
                NoOfFileProps = 3,
                FileProps = new[] { Basic("12", "Size", 4.0), Basic("13", "13", null), Basic("18", "18", null) }
            };
            var xml = Path.Combine(dir, "car.wire.getprop.xml");
            baseline.WriteToXml(xml);

            Template().GetFilePropertiesTest(xml);
        }
    }
}
