/*
 * Carries the inputs of a shallow concentrated flow segment: a flow length, a slope and a surface
 * kind picked from a nested enum. Both DoubleValue properties start as new instances, and
 * SurfaceType defaults to kPaved, the enum's zero member.
 */
namespace Autodesk.SOLLETRO.ZenroVia
{
    //
    //  This class represents shallow concentrated flow data.
    //
    public sealed class BelretecShallowConcentratedFlowData
    {
        public DoubleValue FlowLength { get; set; } = new DoubleValue();

        public eSurfaceType SurfaceType { get; set; }

        public enum eSurfaceType
        {
            kPaved,
            kUnpaved,

            kGrassedWaterway, 
            kNearlyBare, 
            kCultivatedStraightRows,

            kShortGrassPasture,

            kWoodland, 
            kForest_HeavyLitter
        }

        public DoubleValue Slope { get; set; } = new DoubleValue();

        public BelretecShallowConcentratedFlowData()
        {
        }

        public BelretecShallowConcentratedFlowData(DoubleValue flowLength, eSurfaceType surfaceType, DoubleValue slope)
        {
            FlowLength = flowLength;

            SurfaceType = surfaceType;

            Slope = slope;
        }
    }
}
