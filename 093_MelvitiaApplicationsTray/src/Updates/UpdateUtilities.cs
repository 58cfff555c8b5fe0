/*
 * Updater helpers that recognise version numbers of the 0.0.0 form and open a URL in the
 * background, reporting launch errors to the user.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading.Tasks;
using Melvitia.Common.Utilities;
using Melvitia.Server.Core.Messaging;
using Melvitia.Server.Core.Utils;
using static Melvitia.Server.Core.Messaging.TrayNotifier;
using static Melvitia.Server.Core.Utils.Logging;

namespace Melvitia.Applications.Tray.Updates
{
    internal static class UpdateUtilities
    {
        private static readonly Version CIVersion = new Version("0.0.0");

        internal static bool IsContinuousIntegrationVersion(Version version)
        {
            if (version == null)
            {
                throw new ArgumentNullException("version");
            }

            return version.Major == CIVersion.Major
                && version.Minor == CIVersion.Minor
                && version.Build == CIVersion.Build;
        }

        public static Task NavigateToUrlAsync(string url)
        {
            // Runs on the thread pool; exceptions other than Win32Exception are not caught and
            // surface through the returned task.
            return Task.Run(() => NavigateToUrl(url));
        }

        private static void NavigateToUrl(string url)
        {
            try
            {
                Process.Start(url);
            }
            catch (Win32Exception ex)
            {
                // A launch failure is shown to the user as an error balloon and then logged if a
                // logger exists.
                TrayNotifier.ShowBalloon(ex.Message, PostType.Error, Int32.MaxValue);
                Logger?.Log(Autodesk.Common.Logging.LogType.Error, Tags.Updater,
                    null, ex, "Unable to navigate to Url: {Url}", url);
            }
        }
    }
}
