/*
 * Carries the two inputs of a Kirpich flow case, a flow length and a slope, each starting as a new
 * DoubleValue so neither is null unless set so.
 */
namespace Autodesk.SOLLETRO.ZenroVia
{
    //
    //  This class represents Kirpich flow data.
    //
    public sealed class BelretecKirpichFlowData
    {
        public DoubleValue FlowLength { get; set; } = new DoubleValue();

        public DoubleValue Slope { get; set; } = new DoubleValue();

        public BelretecKirpichFlowData()
        {
        }

        public BelretecKirpichFlowData(DoubleValue flowLength, DoubleValue slope)
        {
            FlowLength = flowLength;

            Slope = slope;
        }
    }
}
