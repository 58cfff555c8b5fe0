/*
 * Opens a localized help page and records an analytics event for two specific pages. Each instance
 * holds one URL template, usually one of the public link constants, and all of these share a base
 * address with a {0} slot for the language code. Execute fills that slot through
 * FormatLocaleAwareHelpUrl and passes the result to the process starter. It then compares the raw
 * template against the constants to decide which event, if any, to record.
 */
using System;
using System.Globalization;

using Autodesk.Extensions;

using Melvitia.Applications.Tray.Properties;
using Melvitia.Common.Contracts;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.ExtensionMethods;

namespace Melvitia.Applications.Tray.Commands
{
    internal class ShowUrlCommand : Command
    {
        private readonly IProcessMethods _process;
        private readonly string _url;
        private readonly IAnalytics _showUrlCommandAnalytics;

        private const string LearnMoreClickedName = "LearnMoreClicked";
        /// <summary>
        /// The {0} slot is filled by FormatLocaleAwareHelpUrl. Any other brace in a template would
        /// make string.Format throw a FormatException.
        /// </summary>
        private const string BaseHelpUrl = @"https://help.autodesk.com/view/CONNECT/{0}/";

        /// <summary>
        /// Each constant is concatenated at compile time, so these values can serve as case labels
        /// in the switch in Execute.
        /// </summary>
        public const string ProjectsLearnMoreLink = BaseHelpUrl + "?guid=Add_Remove_Projects_Desktop_Connector";
        public const string DataIngestionLearnMoreLink = BaseHelpUrl + "?guid=Upload_Files_References_Docs_Connector";
        public const string LegacyConnectorsLearnMoreLink = BaseHelpUrl + "?guid=Home_Screen_And_Menu_Options";
        public const string SignInLink = BaseHelpUrl + "?guid=Sign_In";
        public const string WelcomeLearnMoreLink = BaseHelpUrl + "?guid=What_Is_Desktop-Connector";
        public const string CleanupBadDrivesLink = BaseHelpUrl + "?guid=Cleanup_Bad_Drives";
        public const string LeadingTrailingSpacesLink = BaseHelpUrl + "?guid=Leading_Trailing_Spaces";
        public const string TroubleshootingLink = BaseHelpUrl + "?guid=Troubleshooting_Tool";
        public const string IdentityManagerInitFailed = BaseHelpUrl + "?guid=Trouble_Shooting_Desktop_Connector#autodesk-identity-manager-not-installed";
        public const string WorkspaceChangeHelpLink = BaseHelpUrl + "?guid=CHANGE-WORKSPACE";
        public const string ProjectOptimizationHelpLink = BaseHelpUrl + "?guid=Project_Optimization";
        public const string Version16to17MigrationHelpLink = BaseHelpUrl + "?guid=V17_Upgrade_Preparation";
        public const string MoveLeftoverWorkspaceHelpLink = BaseHelpUrl + "?guid=Move_Leftover_Workspace";
        public const string SupportedFilesHelpLink = BaseHelpUrl + "?guid=Supported_Files_Desktop_Connector";
        public const string MissingComponentsHelpLink = BaseHelpUrl + "?guid=Missing_Components";
        public const string UtilitiesLink = BaseHelpUrl + "?guid=Desktop_Connector_Utilities";
        public const string NoEntitlementLearnMoreLink = BaseHelpUrl + "?guid=Trouble_Shooting_Desktop_Connector";

        public ShowUrlCommand(IProcessMethods process, string url, IAnalytics showUrlCommandAnalytics)
        {
            Check.IsNotNull(process, nameof(process));
            Check.IsNotNull(showUrlCommandAnalytics, nameof(showUrlCommandAnalytics));

            _process = process;
            // The template is stored unformatted, and the language code is applied on every
            // Execute.
            _url = url;
            _showUrlCommandAnalytics = showUrlCommandAnalytics;
        }

        public override bool CanExecute(object parameter) => true;

        public override void Execute(object parameter)
        {
            var url = FormatLocaleAwareHelpUrl(_url);
            _process.Start(url);

            // The switch uses the unformatted template because the formatted URL differs by
            // language. Templates other than the two listed record nothing.
            switch (_url)
            {
                case DataIngestionLearnMoreLink:
                    // Both events share the LearnMoreClicked name and differ only in the detail
                    // string.
                    _showUrlCommandAnalytics.RecordCommand(LearnMoreClickedName, "UploadDialogLearnMoreClicked");
                    break;
                case SupportedFilesHelpLink:
                    _showUrlCommandAnalytics.RecordCommand(LearnMoreClickedName, "SupportedFilesLearnMoreClicked");
                    break;
            }
        }

        /// <summary>
        /// Takes a URL containing a placeholder with the <see cref="CultureInfo.ThreeLetterWindowsLanguageName"/>
        /// of the current culture, where the placeholder is named "{0}", and returns a string with the placeholder filled with this value.
        /// </summary>
        /// <returns>
        /// Example with an input of https://help.autodesk.com/view/CONNECT/{0}/?guid=Add_Remove_Projects_Desktop_Connector
        /// and current culture of English (United States)
        /// <code>
        /// https://help.autodesk.com/view/CONNECT/ENU/?guid=Add_Remove_Projects_Desktop_Connector
        /// </code>
        /// </returns>
        public static string FormatLocaleAwareHelpUrl(string urlWithLocalePlaceholder)
        {
            // The LanguageCode resource is upper-cased with invariant rules, so the result does
            // not change with culture-specific casing. For example, a resource value of "enu"
            // becomes "ENU".
            var threeLetterWindowsLanguageName = Resources.LanguageCode.ToUpper(CultureInfo.InvariantCulture);

            // With the template containing {0} and the code "ENU", the slot becomes "ENU". A
            // template without a placeholder passes through unchanged.
            return string.Format(CultureInfo.InvariantCulture, urlWithLocalePlaceholder, threeLetterWindowsLanguageName);
        }
    }
}
