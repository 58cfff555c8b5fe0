/*
 * Runs the tray application's update check: it fetches a signed update XML, picks the rule that
 * matches the running assembly version, and decides whether to show the result to the user. A
 * PublicFileChangeNotifier polls the update URL on a timer and raises DownloadComplete, while
 * CheckForUpdateAsync runs the same check on demand; both go through HandleUpdate under one lock.
 * Each check sets the next polling interval, records the last result, and raises
 * CheckForUpdateCompleted. Display throttling relies on the last shown time and fingerprint kept
 * in the user settings, so those values carry from one check to the next.
 */
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Applications.Tray.Utilities;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Collections;
using Melvitia.Common.Utilities.Cryptography;
using Melvitia.Common.Utilities.Net;
using Melvitia.Core;
using Melvitia.Server.Core.Messaging;
using Melvitia.Server.Core.Utils;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Forms = System.Windows.Forms;
using MelvitiaResources = Melvitia.Common.Utilities.Resource.Resources;

namespace Melvitia.Applications.Tray.Updates
{
    /// <summary>
    /// Owns the file change notifier and the dialog presenter and disposes both; the interval, last
    /// instructions and first-check flag are shared between timer-driven and on-demand checks.
    /// </summary>
    internal sealed class UpdateManager : IDisposable
    {
        #region CheckForUpdateCompletedEventArgs Class

        /// <summary>
        /// Carries only the UpdateCheckResult of a finished check to CheckForUpdateCompleted
        /// subscribers; the full instructions are read through LastUpdateInstructions.
        /// </summary>
        public class CheckForUpdateCompletedEventArgs : EventArgs
        {
            public UpdateCheckResult Result { get; private set; }

            public CheckForUpdateCompletedEventArgs(UpdateCheckResult result)
            {
                Result = result;
            }
        }
        #endregion

        #region INTERN

        /// <summary>
        /// Built-in update file address, used only when TrayConfigurationSettings.UpdateFileUri is
        /// null.
        /// </summary>
        internal static readonly string UrlToUpdateInformationWithVersionRange = "https://updates.example/2017/CDX/OFFL-UPDATER-V3.xml";

        #endregion

        #region PRIVATE PROPERTIES

        private readonly PublicFileChangeNotifier _fileChangeNotifier;
        private readonly Uri _uriToUpdateInformation;
        private readonly WindowWrapper _parentWindow;
        private readonly Dispatcher _mainDispatcher;
        private readonly IUserSettings _userSettings;
        private readonly IUpdateDialogPresenter _dialogPresenter;
        /// <summary>
        /// Result of the previous check, replaced at the end of HandleUpdate;
        /// ShouldShowUpdateDueToStateChange compares against it before it is replaced.
        /// </summary>
        private UpdateInstructions _lastUpdateInstructions;
        private readonly ILogger _logger;
        /// <summary>
        /// False until the first successful rule evaluation, which lets the notify-on-restart rule
        /// fire once per process lifetime.
        /// </summary>
        private bool _firstCheckCompleted;
        /// <summary>
        /// Serializes HandleUpdate, so a timer-triggered check and a user-requested check cannot
        /// interleave their dialog and state changes.
        /// </summary>
        private readonly object _checkLock = new object();

        /// <summary>
        /// Kept in the user settings object rather than in this instance; DateTime.MinValue is
        /// treated by ShouldShowUpdateDueToStateChange as never shown.
        /// </summary>
        internal DateTime LastUpdateAvailableResultShownUtc
        {
            get => _userSettings.LastUpdaterDisplayTime;
            set => _userSettings.LastUpdaterDisplayTime = value;
        }

        /// <summary>
        /// Fingerprint of the rule last shown; a rule with a different fingerprint forces the
        /// notification to be shown again.
        /// </summary>
        internal Guid LastUpdateAvailableResultsShownFingerprint
        {
            get => _userSettings.LastUpdaterDisplayFingerprint;
            set => _userSettings.LastUpdaterDisplayFingerprint = value;
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Resolves and validates the update URL before any other part is built, so an unusable
        /// address fails construction with InvalidOperationException instead of failing later on
        /// the timer.
        /// </summary>
        public UpdateManager(Dispatcher dispatcher, IntPtr parentWindowHandle, IUserSettings userSettings)
        {
            _mainDispatcher = dispatcher;
            _parentWindow = new WindowWrapper(parentWindowHandle);
            _userSettings = userSettings;
            _logger = Melvitia.Server.Core.Utils.Logging.Logger?.CreateContextLogger(Tags.Updater);
            Uri uriToUpdateInformation = TrayConfigurationSettings.UpdateFileUri;
            if (uriToUpdateInformation == null)
            {
                // If the built-in string cannot be parsed, uriToUpdateInformation stays null and
                // ValidateUri rejects it, which leads to the throw below.
                Uri.TryCreate(UrlToUpdateInformationWithVersionRange, UriKind.Absolute, out uriToUpdateInformation);
            }
            if (ValidateUri(uriToUpdateInformation))
            {
                _uriToUpdateInformation = uriToUpdateInformation;
            }
            else
            {
                throw new InvalidOperationException("an invalid update file URL was specified");
            }

            _logger?.Log(LogType.Information, "Will check for updates at {UpdateUri}", _uriToUpdateInformation.OriginalString);

            _dialogPresenter = new UpdateDialogPresenter(_mainDispatcher, _parentWindow);

            const int downloadTimeoutSeconds = 30;
            var proxyWrapper = new ProxyWrapper(downloadTimeoutSeconds, Melvitia.Branding.Properties.Resources.ProductName, Resources.ProxyPromptText);

            // Every download of the update file, both the timed ones and DownloadUpdateNow, is
            // checked with the same signature verifier.
            _fileChangeNotifier = new PublicFileChangeNotifier(_uriToUpdateInformation, proxyWrapper, new UpdateDigitalSignatureVerifier());
            // Timer-driven downloads enter HandleUpdate through this handler with
            // alwaysShowUpdateResult false.
            _fileChangeNotifier.DownloadComplete += fileChangeNotifier_DownloadComplete;
        }

        // ctor for unit testing
        internal UpdateManager(PublicFileChangeNotifier fileChangeNotifier, IUpdateDialogPresenter dialogPresenter, IUserSettings userSettings = null) : this(null, IntPtr.Zero, userSettings) //UI dependencies are not needed for unit testing. 
        {
            _fileChangeNotifier = fileChangeNotifier;
            _dialogPresenter = dialogPresenter;
        }

        #endregion

        #region public

        public event EventHandler<CheckForUpdateCompletedEventArgs> CheckForUpdateCompleted;
        /// <summary>
        /// The version used to choose the update rule comes from the executing assembly, so it is
        /// the version of this tray assembly.
        /// </summary>
        public static Version CurrentVersion => Assembly.GetExecutingAssembly().GetName().Version;

        public void Dispose()
        {
            _dialogPresenter?.Dispose();
            _fileChangeNotifier?.Dispose();
        }

        /// <summary>
        /// The first polling period is whatever interval the last check set, 3600 seconds (one
        /// hour) until a check changes it.
        /// </summary>
        public void StartUpdateMonitoring(bool checkOnStart)
        {
            _fileChangeNotifier.StartMonitoring(checkOnStart, TimeSpan.FromSeconds(_currentCheckForCDXUpdateTimerInterval));
        }

        public void StopUpdateMonitoring()
        {
            _fileChangeNotifier?.StopMonitoring();
        }

        private readonly int _defaultCheckForCDXUpdateTimerInterval = 3600;//60 minutes
        public int DefaultCheckForCdxUpdateTimerInterval
        {
            get
            {
                return _defaultCheckForCDXUpdateTimerInterval;
            }
        }
        /// <summary>
        /// Written by SetNextUpdateCheck during each check and then pushed to the notifier in
        /// fileChangeNotifier_DownloadComplete; for example, a rule with
        /// UpdateCheckFrequencySeconds 900 leads to a 15-minute next poll.
        /// </summary>
        private int _currentCheckForCDXUpdateTimerInterval = 3600;

        public bool IsCheckForUpdateInProgress => _fileChangeNotifier.IsUpdateInProgress;

        public bool IsCheckForUpdateDialogShown => _dialogPresenter.IsCheckForUpdateDialogShown;

        public UpdateInstructions LastUpdateInstructions
        {
            // Returns a clone so callers cannot change the stored instructions; null until the
            // first check finishes.
            get => _lastUpdateInstructions == null ? null : _lastUpdateInstructions.Clone() as UpdateInstructions;
            set => _lastUpdateInstructions = value;// For Unit Test
        }
        #endregion

        #region internal

        /// <summary>
        /// When updateArgs is null the file is downloaded right away; otherwise the timer's
        /// download is used. The method always returns a result and never throws: parse failures, a
        /// missing rule and display errors all end up as UpdateCheckResult.Error in the catch
        /// block. The event is raised after the lock is released.
        /// </summary>
        internal UpdateCheckResult HandleUpdate(DownloadCompleteEventArgs updateArgs, bool alwaysShowUpdateResult)
        {
            var updateInstructions = new UpdateInstructions();
            lock (_checkLock)
            {
                var isShowingUx = false;
                try
                {
                    var showStatusOnCompletion = false;

                    // In interactive mode, or when the dialog is already open, the dialog is shown
                    // with no instructions before the work starts and the thread then waits one
                    // second; isShowingUx records this so the catch block can replace that dialog
                    // with an error.
                    if (alwaysShowUpdateResult || IsCheckForUpdateDialogShown)
                    {
                        _dialogPresenter.ShowDialog(null);
                        isShowingUx = true;
                        showStatusOnCompletion = true;
                        Thread.Sleep(1000);
                    }
                    _logger?.Log(LogType.Debug, "Processing update status");
                    // On-demand checks arrive with null and download synchronously here, on the
                    // calling thread.
                    updateArgs = updateArgs ?? _fileChangeNotifier.DownloadUpdateNow();
                    // May be null, in which case the configuration uses only the main file's
                    // strings.
                    var localizedStringTable = DownloadLocalizedStringTable();

                    var updaterConfiguration = UpdateConfiguration.FromInternetFileUpdate(updateArgs, localizedStringTable);
                    // Any failed status, such as a failed download or no connection, becomes an
                    // Error result and is reported through MessageProcessor; the configured
                    // interval is still applied so the next poll follows it.
                    if (updaterConfiguration.Status!=UpdateConfigurationStatus.Success)
                    {
                        var interval = TrayConfigurationSettings.UpdateInterval;
                        if (interval != null)
                        {
                            SetNextUpdateCheck((int)interval);
                        }
                        updateInstructions.StatusTitle = Resources.UpdateManagerSingleton_UnableToCheckForUpdatesAtThisTime;
                        // No connection gets its own title; every other failure keeps the generic
                        // unable-to-check title.
                        if (updaterConfiguration.Status == UpdateConfigurationStatus.NoInternetConnection)
                        {
                            updateInstructions.StatusTitle = Resources.UpdateManagerSingleton_NotConnectedToInternet;
                        }
                        MessageProcessor.PostRetrieveCloudFileError(Tags.Updater, $"{nameof(UpdateManager)}", updaterConfiguration.Status.ToString(), this._uriToUpdateInformation.ToString(), null, updaterConfiguration.Error);
                        if (alwaysShowUpdateResult || IsCheckForUpdateDialogShown)
                        {
                            showStatusOnCompletion = true;
                        }
                        updateInstructions.AdditionalInformationButtonLabel = Resources.ClickHereForWhatsNew;
                        updateInstructions.AdditionalInformationContent = null;
                        updateInstructions.Result = UpdateCheckResult.Error;
                    }
                    else
                    {
                        var currentVersion = CurrentVersion;


                        // The version range rules in the file must cover the running version; if
                        // none does, the throw is caught below and the check reports Error.
                        var updateRule = updaterConfiguration.GetVersionRule(currentVersion);
                        if (updateRule == null)
                        {
                            throw new ArgumentOutOfRangeException($"No updater rule was found for version {currentVersion}");
                        }
                        //Configuered Frequency check
                        var interval = TrayConfigurationSettings.UpdateInterval;
                        // A configured interval overrides the rule's own frequency.
                        if (interval != null)
                        {
                            SetNextUpdateCheck((int)interval);
                        }
                        else
                        {
                            SetNextUpdateCheck(updateRule.UpdateCheckFrequencySeconds);
                        }

                        updateInstructions.StatusTitle = updateRule.Title;
                        updateInstructions.UpdateMessage = updateRule.Message;
                        updateInstructions.DownloadButtonlabel = updateRule.DownloadButtonLabel;
                        updateInstructions.LatestInstallPage = updateRule.DownloadUrl;
                        updateInstructions.AdditionalInformationButtonLabel = updateRule.AdditionalInformationButtonLabel;
                        updateInstructions.AdditionalInformationContent = updateRule.AdditionalInformationContent;
                        updateInstructions.AutoDismissSeconds = updateRule.NotifyAutoDismissSeconds;


                        // From here showStatusOnCompletion is raised by a series of checks, each
                        // run only while it is still false: the state-specific branch, then a
                        // change in state or time, then notify-on-restart. The administrator
                        // suppression can then clear it.
                        showStatusOnCompletion = alwaysShowUpdateResult || IsCheckForUpdateDialogShown;

                        // Up-to-date and update-available results may still be shown when the user
                        // is currently forced offline, through RecoverFromForcedOffline.
                        if (updateRule.State == VersionState.LatestVersion
                            || updateRule.State == VersionState.FutureVersion)
                        {
                            updateInstructions.Result = UpdateCheckResult.UpToDate;
                            RecoverFromForcedOffline(updaterConfiguration.ForceOfflineRecovery,
                                updateInstructions, ref showStatusOnCompletion);
                        }
                        else if (updateRule.State == VersionState.UpdateAvailable)
                        {
                            updateInstructions.Result = UpdateCheckResult.ValidOlderVersion;

                            RecoverFromForcedOffline(updaterConfiguration.ForceOfflineRecovery,
                                updateInstructions, ref showStatusOnCompletion);
                        }
                        else if (updateRule.State == VersionState.ForceUpdate)
                        {
                            updateInstructions.Result = UpdateCheckResult.UpdateRequired;
                            showStatusOnCompletion = true;

                            // A required update stops further polling and always displays, unless
                            // the suppression rule below clears it.
                            StopUpdateMonitoring();
                        }
                        else if (updateRule.State == VersionState.ForceOffline)
                        {
                            updateInstructions.Result = UpdateCheckResult.ForceOffline;
                            if (!showStatusOnCompletion)
                            {
                                // A ForceOffline result is shown unless the user is already both
                                // offline and forced offline, so the prompt does not repeat once
                                // the state has been applied.
                                showStatusOnCompletion = !(_userSettings.ConnectivityState == ConnectivityState.Offline && _userSettings.IsForcedOffline);
                            }
                        }

                        if (!showStatusOnCompletion)
                        {
                            showStatusOnCompletion = ShouldShowUpdateDueToStateChange(updateInstructions,
                                updateRule.NotifyFingerprint, updateRule.NotifyFrequencyMinutes);
                        }

                        if (!showStatusOnCompletion)
                        {
                            showStatusOnCompletion = ShouldShowUpdateDueToNotifyOnRestart(
                                updateRule.NotifyOnRestart,
                                updateRule.NotifyFrequencyMinutes,
                                _firstCheckCompleted);
                        }

                        // Suppression applies only when both the rule allows it and the
                        // administrator setting asks for it; it can even hide a ForceUpdate or
                        // interactive result. TrayConfigurationSettings.AlwaysShowUpdateStatus
                        // still forces display below.
                        if (showStatusOnCompletion && updateRule.AllowNotificationToBeSuppressed && ConfigurationSettings.Instance.AdministratorSettings.SuppressUpdateCommandAndNotifications)
                        {
                            showStatusOnCompletion = false;
                        }

                        if (showStatusOnCompletion || TrayConfigurationSettings.AlwaysShowUpdateStatus)
                        {
                            // The fingerprint is saved only when something will be shown, so an
                            // unshown rule stays new to the next state-change check.
                            LastUpdateAvailableResultsShownFingerprint = updateRule.NotifyFingerprint;
                        }

                        // Telemetry of the decision and of the matched rule, including the
                        // interval that will be used for the next poll.
                        var properties = new[]
                        {
                            KeyValuePairUtils.CreateStringPair("UxShown", showStatusOnCompletion),
                            KeyValuePairUtils.CreateStringPair("Title", updateInstructions.StatusTitle),
                            KeyValuePairUtils.CreateStringPair("Message", updateInstructions.UpdateMessage),
                            KeyValuePairUtils.CreateStringPair("Conditions", updateRule.Conditions?.Select(c => c.ToString())),
                            KeyValuePairUtils.CreateStringPair("MaxVersion", updateRule.VersionRange.MaxVersion),
                            KeyValuePairUtils.CreateStringPair("MinVersion", updateRule.VersionRange.MinVersion),
                            KeyValuePairUtils.CreateStringPair("IsMaxVersionIncluded", updateRule.VersionRange.IsMaxVersionIncluded),
                            KeyValuePairUtils.CreateStringPair("IsMinVersionIncluded", updateRule.VersionRange.IsMinVersionIncluded),
                            KeyValuePairUtils.CreateStringPair("NotifyFrequencyMinutes", updateRule.NotifyFrequencyMinutes),
                            KeyValuePairUtils.CreateStringPair("NotifyAutoDismissSeconds", updateRule.NotifyAutoDismissSeconds),
                            KeyValuePairUtils.CreateStringPair("NotifyOnRestart", updateRule.NotifyOnRestart),
                            KeyValuePairUtils.CreateStringPair("NextUpdateCheckSeconds",_currentCheckForCDXUpdateTimerInterval)
                        };
                        _logger?.Log(LogType.Information, properties, "Update Status: {Status}", updateRule.StateAsString);
                        _firstCheckCompleted = true;
                    }
                    // This also covers the error branch, which can only have set
                    // showStatusOnCompletion in interactive mode or when the dialog is already
                    // open.
                    if (showStatusOnCompletion || TrayConfigurationSettings.AlwaysShowUpdateStatus)
                    {
                        LastUpdateAvailableResultShownUtc = DateTime.UtcNow;
                        _dialogPresenter.ShowDialog(updateInstructions);
                    }
                }
                catch (Exception e)
                {
                    // Reached for download, parse and missing-rule failures alike; the dialog is
                    // updated only if one was already opened at the start.
                    _logger?.Log(LogType.Error, null, null, e, "Error parsing the result of updater configuration");
                    updateInstructions.Result = UpdateCheckResult.Error;
                    updateInstructions.StatusTitle = Resources.UpdateManagerSingleton_UnableToCheckForUpdatesAtThisTime;
                    if (isShowingUx)
                    {
                        _dialogPresenter.ShowDialog(updateInstructions);
                    }
                }
            }
            // Stored after the lock, so within HandleUpdate LastUpdateInstructions still holds the
            // previous check's result.
            LastUpdateInstructions = updateInstructions;

            CheckForUpdateCompleted?.Invoke(this, new CheckForUpdateCompletedEventArgs(updateInstructions.Result));

            return updateInstructions.Result;
        }

        /// <summary>
        /// Checks that both arguments are not null, then replaces the rule's texts and links with
        /// the offline-recovery texts and links only while the user is offline and forced offline,
        /// and forces display so the user sees how to leave that state.
        /// </summary>
        private void RecoverFromForcedOffline(ForceOfflineRecovery offlineRecoveryConfiguration, UpdateInstructions updateInstructions, ref bool showStatusOnCompletion)
        {
            Check.IsNotNull(offlineRecoveryConfiguration, nameof(offlineRecoveryConfiguration));
            Check.IsNotNull(updateInstructions, nameof(updateInstructions));

            if (_userSettings.ConnectivityState == ConnectivityState.Offline && _userSettings.IsForcedOffline)
            {
                updateInstructions.StatusTitle = offlineRecoveryConfiguration.Title;
                updateInstructions.UpdateMessage = offlineRecoveryConfiguration.Message;
                updateInstructions.AdditionalInformationButtonLabel = offlineRecoveryConfiguration.AdditionalInformationButtonLabel;
                updateInstructions.AdditionalInformationContent = offlineRecoveryConfiguration.AdditionalInformationContent;
                updateInstructions.DownloadButtonlabel = offlineRecoveryConfiguration.DownloadButtonLabel;
                updateInstructions.LatestInstallPage = offlineRecoveryConfiguration.DownloadUrl;
                showStatusOnCompletion = true;
                _logger?.Log(LogType.Information, "Transitioning from ForceOffline to Offline");
            }

        }

        /// <summary>
        /// Builds the localized file name by inserting the culture tag before ".xml"; for example,
        /// "…/OFFL-UPDATER-V3.xml" with de-DE becomes "…/OFFL-UPDATER-V3.de-DE.xml". It returns
        /// null for en-US or when the URI cannot be formed; a failed download returns the failed
        /// result, not null.
        /// </summary>
        private DownloadedFileInformation DownloadLocalizedStringTable()
        {
            //this will always succeed since if we don't have a localized instruction set we will get the info from the English set
            //so if anything what we need is the current UI culture filetype download
            var cultureInfo = CultureUtilities.GetSupportedCultureForCurrentLanguage();
            DownloadedFileInformation localizedStringTable = null;
            if (!cultureInfo.IetfLanguageTag.Equals("en-US", StringComparison.OrdinalIgnoreCase))
            {
                // string.Replace rewrites every ".xml" substring in the address, not only the
                // extension.
                var localizedInstructionsString = _uriToUpdateInformation.OriginalString.Replace(".xml", "."+ cultureInfo.IetfLanguageTag + ".xml");
                if (Uri.TryCreate(localizedInstructionsString, UriKind.Absolute, out var localizedInstructionsUri))
                {
                    const int downloadTimeoutSeconds = 30;
                    var proxyWrapper = new ProxyWrapper(downloadTimeoutSeconds, Melvitia.Branding.Properties.Resources.ProductName, Resources.ProxyPromptText);
                    // Uses a separate downloader with the same timeout and signature verifier as
                    // the main file.
                    localizedStringTable = new PublicFileDownloader(localizedInstructionsUri, proxyWrapper, new UpdateDigitalSignatureVerifier()).DownloadFile();
                    if (localizedStringTable.Result != DownloadFileResult.Success)
                    {
                        _logger?.Log(LogType.Warning, null, null, localizedStringTable.Error, "Unable to download localized updater XML from {localizedUri}. Falling back to English version.", localizedInstructionsString);
                    }
                }
            }

            return localizedStringTable;
        }

        /// <summary>
        /// Only records the value; it takes effect when fileChangeNotifier_DownloadComplete passes
        /// it to the notifier.
        /// </summary>
        internal void SetNextUpdateCheck(int waitInSeconds)
        {
            _currentCheckForCDXUpdateTimerInterval = waitInSeconds;
        }
        #endregion

        #region Async Download For Dedicated check for update
        /// <summary>
        /// Runs the full check on a thread-pool thread in interactive mode and passes the result to
        /// the callback on that same thread.
        /// </summary>
        public void CheckForUpdateAsync(bool alwaysShowUpdateResult, Action<UpdateCheckResult> resultCallback)
        {
            Task.Run(() =>
            {
                var result = HandleUpdate(null, alwaysShowUpdateResult);
                resultCallback?.Invoke(result);
            });
        }

        private static bool ShouldShowUpdateDueToNotifyOnRestart(bool isNotifyOnRestartOptionOn, int notifyFrequencyInMinutes, bool firstCheckCompleted)
        {
            // Non-zero frequency, option on, and only before the first completed check; for
            // example, with frequency 60, the option on and no check done yet, it returns true.
            return (notifyFrequencyInMinutes > 0) & isNotifyOnRestartOptionOn && !firstCheckCompleted;
        }

        /// <summary>
        /// Returns false at once when the frequency is 0. Otherwise it shows if the wait has passed
        /// or nothing was ever shown, then if the result differs from the previous check, then if
        /// the fingerprint is new. For example, with a frequency of 60, the last showing 45 minutes
        /// ago, the same result and the same fingerprint, it returns false.
        /// </summary>
        private bool ShouldShowUpdateDueToStateChange(UpdateInstructions updateInstructions, Guid notifyFingerprint,
            int minutesRequiredToWaitBetweenUpdates)
        {
            if (minutesRequiredToWaitBetweenUpdates == 0)
            {
                return false;
            }
            var showStatusOnCompletion = false;

            if (!LastUpdateAvailableResultShownUtc.Equals(DateTime.MinValue))
            {
                // Strictly greater than: exactly 60 minutes after a 60-minute wait does not yet
                // qualify.
                showStatusOnCompletion = (DateTime.UtcNow - LastUpdateAvailableResultShownUtc).TotalMinutes >
                                         minutesRequiredToWaitBetweenUpdates;
            }
            else
            {
                showStatusOnCompletion = true;
            }

            // LastUpdateInstructions is null before the first check, which skips this comparison.
            if (!showStatusOnCompletion && LastUpdateInstructions != null && updateInstructions != null)
            {
                showStatusOnCompletion = updateInstructions.Result != LastUpdateInstructions.Result;
            }

            if (!showStatusOnCompletion)
            {
                showStatusOnCompletion = !notifyFingerprint.Equals(_userSettings.LastUpdaterDisplayFingerprint);
            }

            return showStatusOnCompletion;
        }

        /// <summary>
        /// Runs the check first so that SetNextUpdateCheck has updated the interval before it is
        /// applied to the notifier's timer.
        /// </summary>
        private void fileChangeNotifier_DownloadComplete(object sender, DownloadCompleteEventArgs e)
        {
            HandleUpdate(e, false);
            _fileChangeNotifier?.ChangeUpdateInterval(TimeSpan.FromSeconds(_currentCheckForCDXUpdateTimerInterval));
        }
        #endregion Async Download For Dedicated check for update

        #region Validation
        /// <summary>
        /// Local files must end in ".xml" (case-insensitive); other URIs pass only with http or
        /// https, so for example an ftp address returns false.
        /// </summary>
        internal static bool ValidateUri(Uri uri)
        {
            if (uri == null)
            {
                return false;
            }

            if (uri.IsFile)
            {
                return Path.GetExtension(uri.OriginalString).Equals(".xml", StringComparison.OrdinalIgnoreCase);
            }

            return uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps;
        }
        #endregion Validation
    }
    /// <summary>
    /// Adapts a raw window handle to IWin32Window so the handle passed to the constructor can be
    /// given to the dialog presenter as the owner of its dialogs.
    /// </summary>
    internal class WindowWrapper : Forms.IWin32Window
    {
        readonly IntPtr _hwnd;

        public WindowWrapper(IntPtr handle)
        {
            _hwnd = handle;
        }

        public IntPtr Handle
        {
            get { return _hwnd; }
        }
    }
    /// <summary>
    /// Binds the base XML signature verifier to the public key from the shared resources; used for
    /// both the main and the localized update files.
    /// </summary>
    internal class UpdateDigitalSignatureVerifier : MelvitiaXmlDigitalSignatureVerifier
    {
        public UpdateDigitalSignatureVerifier()
            :base( MelvitiaResources.CDXPublicKey)
        {
            
        }
    }
}
