using Autodesk.SOLLETRO.ZenroVia;
using Xunit;

namespace Autodesk.SOLLETRO.ZenroVia.Tests
{
    public class CurbAndGutterInletCalculationsTests
    {
        [Fact]
        public void SupportFunction_ComputesGutterFlowForNonZeroCrossSlope()
        {
            // Q = 0.56 / 0.016 * 0.02^1.67 * 2^2.67 * 0.01^0.5 = 0.0324; depth = 2 * 0.02 = 0.04.
            double ww = 0, q = 0, velocity = 0, f = 0, depth = 0, eo = 0;
            string emsg = null;

            bool ok = CurbAndGutterInletCalculations.SupportFunction(2.0, 0.6, 0.01, 0.02, 0.08, 0.02, 0.016,
                ref ww, ref q, ref velocity, ref f, ref depth, ref eo, ref emsg);

            Assert.True(ok);
            Assert.Null(emsg);
            Assert.Equal(0.0324, q, 4);
            Assert.Equal(0.04, depth, 9);
        }
    }
}
