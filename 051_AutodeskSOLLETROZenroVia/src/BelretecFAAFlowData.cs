/*
 * Carries flow length and slope as DoubleValue instances, each initialized to a fresh DoubleValue,
 * plus a plain runoff coefficient. The parameterized constructor overwrites all three with the
 * caller's values.
 */
namespace Autodesk.SOLLETRO.ZenroVia
{
    public sealed class BelretecFAAFlowData
    {
        public BelretecFAAFlowData() { }

        public BelretecFAAFlowData(DoubleValue flowLength, double runoffCoefficient, DoubleValue slope)
        {
            FlowLength = flowLength;
            RunoffCoefficient = runoffCoefficient;
            Slope = slope;
        }

        public DoubleValue FlowLength { get; set; } = new DoubleValue();
        public DoubleValue Slope { get; set; } = new DoubleValue();
        public double RunoffCoefficient { get; set; }
    };
}
