using System.Collections.Generic;
using Autodesk.SOLLETRO.ZenroVia;
using Xunit;

namespace Autodesk.SOLLETRO.ZenroVia.Tests
{
    public class StatisticalCalculationsTests
    {
        [Fact]
        public void SimpleLinearRegression_FitsExactLine()
        {
            var points = new List<DataPoint> { new DataPoint(0, 1), new DataPoint(1, 3), new DataPoint(2, 5) };
            var stats = new RegressionStatistics();

            Assert.True(BelretecStatisticalCalculations.SimpleLinearRegression(ref points, ref stats));
            Assert.Equal(2.0, stats.Coefficient, 9);
            Assert.Equal(1.0, stats.Constant, 9);
            Assert.Equal(1.0, stats.R_Squared, 9);
            Assert.Equal(5.0, points[2].EstimatedY, 9);
        }
    }
}
