using System.Collections.Generic;
using Autodesk.SOLLETRO.ZenroVia;
using Xunit;

namespace Autodesk.SOLLETRO.ZenroVia.Tests
{
    public class HydrologyCalculationsTests
    {
        [Fact]
        public void RunoffByCurveNumber_UsesScsEquation()
        {
            // CN 80: S = 1000 / 80 - 10 = 2.5, Ia = 0.5; Q = (3 - 0.5)^2 / (3 - 0.5 + 2.5) = 1.25 in.
            var runoff = new DoubleValue(0.0, eUnits.kInches);
            CalculationResult result = new BelretecHydrologyCalculations()
                .RunoffByCurveNumberAssumedInitial(new DoubleValue(3.0, eUnits.kInches), 80, runoff, 2);

            Assert.True(result.Result);
            Assert.Equal(1.25, runoff.CurValue, 9);
        }

        [Fact]
        public void RunoffByCurveNumber_RejectsCurveNumberBelow40()
        {
            var runoff = new DoubleValue(0.0, eUnits.kInches);
            CalculationResult result = new BelretecHydrologyCalculations()
                .RunoffByCurveNumberAssumedInitial(new DoubleValue(3.0, eUnits.kInches), 30, runoff, 2);

            Assert.False(result.Result);
            Assert.Equal("Invalid input for Curve Number\n", result.ErrorMessage);
        }

        [Fact]
        public void RunoffBySCS_FailsWhenRunoffUnitsAreNotALength()
        {
            var runoff = new DoubleValue(5.0, eUnits.kHours);
            CalculationResult result = new BelretecHydrologyCalculations()
                .RunoffBySCS(new DoubleValue(3.0, eUnits.kInches), 2.0, 0.4, runoff);

            Assert.False(result.Result);
            Assert.Equal(0.0, runoff.CurValue);
        }

        [Fact]
        public void CompositeCurveNumber_AddsUnconnectedImperviousShare()
        {
            // 40 % unconnected: factor = (70 + 0.6 * 10) / 30 * 20 = 50.67; CN = 70 + 8 / 100 * 50.67 = 74.05.
            CalculationResult result = new BelretecHydrologyCalculations()
                .CompositeCNFromUnconnectedImperviousArea(0.4, 0.2, 70);

            Assert.True(result.Result);
            Assert.Equal(74u, result.CompositeCurveNumber);
        }

        [Fact]
        public void RunoffByWtCurveNumber_UsesWeightedMeanCurveNumber()
        {
            // Half CN 75, half CN 81: composite 78, S = 1000 / 78 - 10 = 2.8205, Ia = 0.5641;
            // Q = (3 - 0.5641)^2 / (3 - 0.5641 + 2.8205) = 1.1288 in.
            var soil = BelretecHydroProperties.eHydrologicalSoilGroups.kB;
            var pairs = new List<KeyValuePair<BelretecHydroProperties, double>>
            {
                new KeyValuePair<BelretecHydroProperties, double>(new BelretecHydroProperties(2, 75, 0, 0, soil, 0, 0), 1.0),
                new KeyValuePair<BelretecHydroProperties, double>(new BelretecHydroProperties(2, 81, 0, 0, soil, 0, 0), 1.0),
            };
            var runoff = new DoubleValue(0.0, eUnits.kInches);
            CalculationResult result = new BelretecHydrologyCalculations()
                .RunoffByWtCurveNumberAssumedInitial(new DoubleValue(3.0, eUnits.kInches), pairs, runoff);

            Assert.True(result.Result);
            Assert.Equal(1.1288, runoff.CurValue, 4);
        }

        [Fact]
        public void RunoffByWtCurveNumber_TakesACondition1CurveNumberBelow40()
        {
            // CN 55 in condition 1 is 35: S = 1000 / 35 - 10 = 18.5714, Ia = 3.7143;
            // Q = (6 - 3.7143)^2 / (6 - 3.7143 + 18.5714) = 0.2505 in.
            var pairs = new List<KeyValuePair<BelretecHydroProperties, double>>
            {
                new KeyValuePair<BelretecHydroProperties, double>(new BelretecHydroProperties(1, 55, 0, 0, BelretecHydroProperties.eHydrologicalSoilGroups.kB, 0, 0), 1.0),
            };
            var runoff = new DoubleValue(0.0, eUnits.kInches);
            CalculationResult result = new BelretecHydrologyCalculations()
                .RunoffByWtCurveNumberAssumedInitial(new DoubleValue(6.0, eUnits.kInches), pairs, runoff);

            Assert.True(result.Result, result.ErrorMessage);
            Assert.Equal(0.2505, runoff.CurValue, 4);
        }

        [Fact]
        public void TravelTimeChannelFlow_UsesManningVelocity()
        {
            // R = 10 / 10 = 1 ft, V = 1.49 * 1 * 0.1 / 0.05 = 2.98 ft/s, 2980 ft take 1000 s.
            var segment = new BelretecChannelFlowData(new DoubleValue(10.0, eUnits.kSqFeet), new DoubleValue(2980.0, eUnits.kFeet),
                0.05, new DoubleValue(1.0, eUnits.kPercent), new DoubleValue(10.0, eUnits.kFeet));
            var travelTime = new DoubleValue(0.0, eUnits.kSeconds);

            CalculationResult result = new BelretecHydrologyCalculations()
                .TravelTimeChannelFlow(new List<BelretecChannelFlowData> { segment }, travelTime);

            Assert.True(result.Result);
            Assert.Equal(1000.0, travelTime.CurValue, 6);
        }

        [Fact]
        public void TravelTimeSheetFlow_RejectsManningsNAboveOne()
        {
            var segment = new BelretecSheetFlowData(new DoubleValue(100.0, eUnits.kFeet), 1.5,
                new DoubleValue(3.5, eUnits.kInches), new DoubleValue(0.01, eUnits.kUnitsPerUnit));
            var travelTime = new DoubleValue(0.0, eUnits.kHours);

            CalculationResult result = new BelretecHydrologyCalculations()
                .TravelTimeSheetFlow(new List<BelretecSheetFlowData> { segment }, travelTime);

            Assert.False(result.Result);
            Assert.Equal("Invalid input for Manning's Coefficient\n", result.ErrorMessage);
        }
    }
}
