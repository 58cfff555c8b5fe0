/*
 * Carries the inputs of a sheet flow segment: a flow length, a slope, a rainfall value and
 * ManningsN. Each DoubleValue property starts as a new instance and ManningsN at 0, so the empty
 * constructor leaves no member null.
 */
namespace Autodesk.SOLLETRO.ZenroVia
{
    //
    //  This class represents sheet flow data.
    //
    public sealed class BelretecSheetFlowData
    {
        public DoubleValue FlowLength { get; set; } = new DoubleValue();

        public double ManningsN { get; set; } = 0.0;

        public DoubleValue Rainfall2Yr24Hr { get; set; } = new DoubleValue();

        public DoubleValue Slope { get; set; } = new DoubleValue();

        public BelretecSheetFlowData()
        {
        }

        public BelretecSheetFlowData(DoubleValue flowLength, double manningsN, DoubleValue rainfall2Yr24Hr, DoubleValue slope)
        {
            FlowLength = flowLength;

            ManningsN = manningsN;

            Rainfall2Yr24Hr = rainfall2Yr24Hr;

            Slope = slope;
        }
    }
}
