using System.Globalization;
using Autodesk.Common.Globalize;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Applications.Tray.Utilities;

namespace Melvitia.Applications.Tray.Implementations
{
    internal class CultureInfoProvider : ICultureInfoProvider
    {
        // Because various tools depend on their own implementation/lifetimes of the AppDomainCultureSingletonBase,
        // We create our own implementation here to make sure we are only being initialized once.
        internal class AssemblyCultureSingleton : AppDomainCultureSingletonBase<AssemblyCultureSingleton>
        {
        }

        /// <summary>
        /// Reads the culture from this assembly's own singleton, so Initialize must run first.
        /// </summary>
        CultureInfo ICultureInfoProvider.GetCultureInfo() => CultureInfo.GetCultureInfo(AssemblyCultureSingleton.Instance.CurrentLanguageCultureName);

        void ICultureInfoProvider.Initialize()
        {
            // Sets the culture to current OS language by default.
            AssemblyCultureSingleton.Initialize(null, null);

            // If you are testing your Tray Application, you may want to alter this via
            // either Env Variables or via the application arguments,
            // If Command args is being provided to the app, it will do something
            // like the following: "format:it-IT lang:ja-JP arg2 arg3 arg4"
            var cultureFormatToUse = TrayConfigurationSettings.CultureFormat;
            // Configuration values act as defaults; matching command-line arguments replace them.
            var cultureLanguageToUse = TrayConfigurationSettings.CultureLanguage;

            const string cultureLanguageArgument = "lang:";
            const string cultureFormatArgument = "format:";

            // This code will magically look for arguments from the command line and rewrite
            // whatever the assembly uses.
            foreach (var arg in System.Environment.GetCommandLineArgs() ?? ([]))
            {
                // Prefix matching ignores case, and the last matching argument wins. Example:
                // "LANG:ja-JP" gives "ja-JP".
                if (arg.StartsWith(cultureLanguageArgument, System.StringComparison.OrdinalIgnoreCase))
                {
                    cultureLanguageToUse = arg.Substring(cultureLanguageArgument.Length);
                }
                else if (arg.StartsWith(cultureFormatArgument, System.StringComparison.OrdinalIgnoreCase))
                {
                    cultureFormatToUse = arg.Substring(cultureFormatArgument.Length);
                }
            }


            // Overrides are applied when either value is non-blank; the other one may then be null
            // or empty.
            if (!string.IsNullOrWhiteSpace(cultureFormatToUse) || !string.IsNullOrWhiteSpace(cultureLanguageToUse))
            {
                var language = new LanguageCultureSettings(CultureAssignment.CustomOverrides);
                language.SpecifiedCultureName = cultureLanguageToUse;

                var format = new FormatCultureSettings(CultureAssignment.CustomOverrides);
                format.SpecifiedCultureName = cultureFormatToUse;

                AssemblyCultureSingleton.Instance.ApplyCultureSettings(format, language);
            }
        }
    }
}
