/*
 * Opens help pages in the default handler and builds show-URL commands for the tray. The two help
 * URLs are read once from tray configuration settings when the type is first used. Both launch
 * methods go through LaunchUrlWithLocalization, which turns the base URL into a localized link
 * before starting it. A missing URL or a failed launch produces a balloon and a log entry instead
 * of an exception.
 */
using Autodesk.Common;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Utilities.Help;
using Melvitia.Server.Core.Messaging;
using Melvitia.Applications.Tray.Commands;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;

namespace Melvitia.Applications.Tray.Utilities
{
    internal static class Help
    {
        #region Private Fields

        /// <summary>
        /// These values are read only once, so a settings change after the type is first used is
        /// not seen here.
        /// </summary>
        private static readonly string _cdxHelp_Url = TrayConfigurationSettings.HelpFile;
        private static readonly string _cdxGettingStartedHelpUrl = TrayConfigurationSettings.GettingStartedHelpUrl;

        #endregion

        #region Public Methods

        public static void LauchHelp(ILogger logger)
        {
            LaunchUrlWithLocalization(_cdxHelp_Url, "Help", logger);
        }

        public static void LaunchGettingStartedHelp(ILogger logger)
        {
            LaunchUrlWithLocalization(_cdxGettingStartedHelpUrl, "Getting Started", logger);
        }

        public static void LaunchUrlWithLocalization(string baseUrl, string locationName, ILogger logger)
        {
            // If the url is not defined. Warn the user and return.
            if (string.IsNullOrEmpty(baseUrl))
            {
                var notDefinedText = "Unable to launch " + locationName + ". The location is not defined.";
                // A timeout of int.MaxValue keeps the warning balloon up as long as the notifier
                // allows.
                TrayNotifier.ShowBalloon(notDefinedText, TrayNotifier.PostType.Warning, int.MaxValue);
                logger?.Log(LogType.Error, notDefinedText);
                return;
            }

            var linkText = HelpLinks.GetLocalizedHelpLink(baseUrl);
            try
            {
                // Only Win32Exception is caught and reported. Any other exception from
                // Process.Start reaches the caller.
                System.Diagnostics.Process.Start(linkText);
            }
            catch (Win32Exception ex)
            {
                TrayNotifier.ShowBalloon(ex.Message, TrayNotifier.PostType.Error, int.MaxValue);
                logger?.Log(LogType.Error, null, null, ex, "Unable to navigate to Help Url: {Url}", linkText);
            }
        }

        public static void CreateShowUrlLinkAndCommand(IShowUrlCommandFactory showUrlCommandFactory, string link, out Uri helpLink, out ICommand showUrlCommand)
        {
            Check.IsNotNull(showUrlCommandFactory, nameof(showUrlCommandFactory));
            Check.IsNotNull(link, nameof(link));

            // The link must be an absolute URI. Otherwise the Uri constructor throws, and no
            // command is created.
            helpLink = new Uri(link);
            showUrlCommand = showUrlCommandFactory.Create(link);
        }

        #endregion

    }
}
