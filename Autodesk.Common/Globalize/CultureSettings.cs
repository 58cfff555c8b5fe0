using System.Globalization;

namespace Autodesk.Common.Globalize;

/// <summary>A choice of culture: the application's, or one given by name.</summary>
public abstract class CultureSettings
{
    protected CultureSettings(CultureAssignment assignment)
    {
        Assignment = assignment;
    }

    public CultureAssignment Assignment { get; }

    /// <summary>The culture name (such as "ja-JP") used unless the assignment is <see cref="CultureAssignment.UseApplicationCulture"/>.</summary>
    public string? SpecifiedCultureName { get; set; }

    /// <summary>
    /// The named culture; <paramref name="applicationCulture"/> under UseApplicationCulture, or
    /// when the name is blank or names no culture.
    /// </summary>
    public CultureInfo Resolve(CultureInfo applicationCulture)
    {
        if (Assignment == CultureAssignment.UseApplicationCulture || string.IsNullOrWhiteSpace(SpecifiedCultureName))
            return applicationCulture;
        try
        {
            return CultureInfo.GetCultureInfo(SpecifiedCultureName!.Trim());
        }
        catch (CultureNotFoundException)
        {
            return applicationCulture;
        }
    }
}
