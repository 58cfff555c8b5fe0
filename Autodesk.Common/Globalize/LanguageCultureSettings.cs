namespace Autodesk.Common.Globalize;

/// <summary>The culture for the language of texts (CultureInfo.CurrentUICulture).</summary>
public class LanguageCultureSettings : CultureSettings
{
    public LanguageCultureSettings(CultureAssignment assignment)
        : base(assignment)
    {
    }
}
