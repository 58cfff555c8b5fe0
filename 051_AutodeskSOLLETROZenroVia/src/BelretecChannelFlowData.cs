/*
 * Carries the inputs for one channel flow segment: area, flow length, slope and wetted perimeter
 * as DoubleValue instances, plus a plain Manning's n. The initializers give each DoubleValue a
 * fresh instance, and the parameterized constructor replaces them with the caller's values.
 */
namespace Autodesk.SOLLETRO.ZenroVia
{
    public sealed class BelretecChannelFlowData
    {
        public BelretecChannelFlowData() { }

        public BelretecChannelFlowData(DoubleValue area, DoubleValue flowLength, double manningsN, DoubleValue slope, DoubleValue wetPerimeter)
        {
            Area = area;
            FlowLength = flowLength;
            ManningsN = manningsN;
            Slope = slope;
            WetPerimeter = wetPerimeter;
        }

        public DoubleValue Area { get; set; } = new DoubleValue();
        public DoubleValue FlowLength { get; set; } = new DoubleValue();
        public DoubleValue Slope { get; set; } = new DoubleValue();
        public DoubleValue WetPerimeter { get; set; } = new DoubleValue();
        public double ManningsN { get; set; }
    };
}
