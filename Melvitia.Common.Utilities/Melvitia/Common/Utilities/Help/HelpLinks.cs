using System;
using System.Globalization;

namespace Melvitia.Common.Utilities.Help;

public static class HelpLinks
{
    /// <summary>
    /// The help address in the user's language: a "{0}" in the address is replaced by the
    /// language code (e.g. "FRA" style three letters); otherwise a "lang" query with the culture
    /// name (e.g. "fr-FR") is added.
    /// </summary>
    public static string GetLocalizedHelpLink(string baseUrl) => GetLocalizedHelpLink(baseUrl, CultureInfo.CurrentUICulture);

    public static string GetLocalizedHelpLink(string baseUrl, CultureInfo culture)
    {
        if (string.IsNullOrEmpty(baseUrl))
        {
            return baseUrl;
        }

        if (baseUrl.Contains("{0}"))
        {
            return string.Format(CultureInfo.InvariantCulture, baseUrl, culture.ThreeLetterWindowsLanguageName.ToUpperInvariant());
        }

        var separator = baseUrl.IndexOf('?') >= 0 ? "&" : "?";
        return baseUrl + separator + "lang=" + Uri.EscapeDataString(culture.Name.Length == 0 ? "en-US" : culture.Name);
    }
}
