namespace Autodesk.SOLLETRO.ZenroVia
{
    /// <summary>
    /// A number with its units. It is a class, so a calculation that is handed one writes its
    /// result into the caller's instance.
    /// </summary>
    public class DoubleValue
    {
        /// <summary>
        /// Zero, as a plain ratio.
        /// </summary>
        public DoubleValue()
            : this(0.0, eUnits.kUnitsPerUnit)
        {
        }

        public DoubleValue(double curValue, eUnits units)
        {
            CurValue = curValue;
            Units = units;
        }

        public double CurValue { get; set; }

        public eUnits Units { get; set; }

        /// <summary>
        /// Writes CurValue expressed in the given units into value. Returns false and leaves value
        /// as it was when the two units are of different kinds, for example feet and hours.
        /// </summary>
        public bool As(eUnits units, ref double value)
        {
            int kindFrom, kindTo;
            double scaleFrom, scaleTo;
            if (!GetScale(Units, out kindFrom, out scaleFrom) ||
                !GetScale(units, out kindTo, out scaleTo) ||
                kindFrom != kindTo)
            {
                return false;
            }

            value = CurValue * scaleFrom / scaleTo;
            return true;
        }

        public override string ToString()
        {
            return CurValue.ToString();
        }

        /// <summary>
        /// Kind of the unit and its size in the base unit of that kind (ratio, foot, square foot,
        /// second, foot per second).
        /// </summary>
        private static bool GetScale(eUnits units, out int kind, out double scale)
        {
            switch (units)
            {
                case eUnits.kUnitsPerUnit: kind = 0; scale = 1.0; return true;
                case eUnits.kPercent: kind = 0; scale = 0.01; return true;

                case eUnits.kFeet: kind = 1; scale = 1.0; return true;
                case eUnits.kInches: kind = 1; scale = 1.0 / 12.0; return true;
                case eUnits.kMeters: kind = 1; scale = 1.0 / 0.3048; return true;
                case eUnits.kMillimeters: kind = 1; scale = 0.001 / 0.3048; return true;

                case eUnits.kSqFeet: kind = 2; scale = 1.0; return true;
                case eUnits.kSqMeters: kind = 2; scale = 1.0 / (0.3048 * 0.3048); return true;

                case eUnits.kSeconds: kind = 3; scale = 1.0; return true;
                case eUnits.kMinutes: kind = 3; scale = 60.0; return true;
                case eUnits.kHours: kind = 3; scale = 3600.0; return true;

                case eUnits.kFeetPerSecond: kind = 4; scale = 1.0; return true;
                case eUnits.kMetersPerSecond: kind = 4; scale = 1.0 / 0.3048; return true;

                default: kind = -1; scale = 0.0; return false;
            }
        }
    }
}
