/*
 * Collects a calculation's outcome: a success flag, an error message and several result values. No
 * property is initialized, so each starts at its type's default until a caller sets it.
 */
namespace Autodesk.SOLLETRO.ZenroVia
{
    public class CalculationResult
    {
        public CalculationResult() { }

        public bool   Result { get; set; }
        public string ErrorMessage { get; set; }
        public DoubleValue TravelTime { get; set; }
        public DoubleValue Runoff { get; set; }
        public DoubleValue Velocity { get; set; }
        public DoubleValue PeakDischarge { get; set; }
        public uint CompositeCurveNumber { get; set; }
        public double Factor { get; set; }
    }
}
