using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using JALVIREX.SDK.UnitTest.DataType;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace JALVIREX.SDK.UnitTest.Tests
{
    [TestClass]
    public class DataTypeSerializationTests
    {
        [TestMethod]
        public void UpdatedRefResultObjectList_ReadsBackWhatItWrote()
        {
            var list = new UpdatedRefResultObjectList { UpdatedRefResultObjs = new[] { new UpdatedRefResultObject { Directory = "jobs", ProviderName = "OMVProvider" } } };
            var formatter = new BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                formatter.Serialize(stream, list);
                stream.Position = 0;
                var copy = (UpdatedRefResultObjectList)formatter.Deserialize(stream);

                var result = copy.UpdatedRefResultObjs.Single();
                Assert.AreEqual("jobs", result.Directory);
                Assert.AreEqual("OMVProvider", result.ProviderName);
            }
        }
    }
}
