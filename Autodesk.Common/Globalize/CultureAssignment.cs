namespace Autodesk.Common.Globalize;

/// <summary>Where a culture comes from.</summary>
public enum CultureAssignment
{
    /// <summary>The culture the application started with (the user's, from the operating system).</summary>
    UseApplicationCulture,

    /// <summary>The culture named in the settings.</summary>
    UseSpecifiedCulture,

    /// <summary>The culture named in the settings when they name one, else the application's.</summary>
    CustomOverrides,
}
