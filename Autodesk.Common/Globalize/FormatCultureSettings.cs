namespace Autodesk.Common.Globalize;

/// <summary>The culture for formatting numbers and dates (CultureInfo.CurrentCulture).</summary>
public class FormatCultureSettings : CultureSettings
{
    public FormatCultureSettings(CultureAssignment assignment)
        : base(assignment)
    {
    }
}
