using Autodesk.SOLLETRO.ZenroVia;
using Xunit;

namespace Autodesk.SOLLETRO.ZenroVia.Tests
{
    public class IDFDataTests
    {
        [Fact]
        public void Hydro35Data_DerivesTenYearIntensity()
        {
            var idf = new BelretecIDFData();
            bool ok = idf.CalculateDataFromHydro35Data(
                new DoubleValue(0.5, eUnits.kInches), new DoubleValue(1.0, eUnits.kInches), new DoubleValue(2.0, eUnits.kInches),
                new DoubleValue(1.0, eUnits.kInches), new DoubleValue(2.0, eUnits.kInches), new DoubleValue(4.0, eUnits.kInches));

            // 10-yr 5-min depth = 0.449 * 1.0 + 0.496 * 0.5 = 0.697 in, as an hourly rate * 60 / 5.
            var rainfall = new DoubleValue();
            Assert.True(ok);
            Assert.True(idf.GetRainfall(10.0, 5.0, ref rainfall));
            Assert.Equal(0.697 * 12.0, rainfall.CurValue, 9);
        }
    }
}
