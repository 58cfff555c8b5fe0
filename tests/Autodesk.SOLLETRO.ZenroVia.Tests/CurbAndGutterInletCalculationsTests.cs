using Autodesk.SOLLETRO.ZenroVia;
using Xunit;

namespace Autodesk.SOLLETRO.ZenroVia.Tests
{
    public class CurbAndGutterInletCalculationsTests
    {
        [Fact]
        public void SupportFunction_ReportsNonZeroCrossSlope()
        {
            double ww = 0, q = 0, velocity = 0, f = 0, depth = 0, eo = 0;
            string emsg = null;

            bool ok = CurbAndGutterInletCalculations.SupportFunction(2.0, 0.6, 0.01, 0.02, 0.08, 0.02, 0.016,
                ref ww, ref q, ref velocity, ref f, ref depth, ref eo, ref emsg);

            Assert.False(ok);
            Assert.Equal("Sx is at or near 0.0.", emsg);
        }
    }
}
