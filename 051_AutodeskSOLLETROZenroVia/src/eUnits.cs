namespace Autodesk.SOLLETRO.ZenroVia
{
    /// <summary>
    /// Units a DoubleValue can carry. Values convert only within one kind (length, area, time,
    /// velocity, slope); see DoubleValue.As.
    /// </summary>
    public enum eUnits
    {
        kUnitsPerUnit,
        kPercent,

        kInches,
        kFeet,
        kMillimeters,
        kMeters,

        kSqFeet,
        kSqMeters,

        kSeconds,
        kMinutes,
        kHours,

        kFeetPerSecond,
        kMetersPerSecond
    }
}
